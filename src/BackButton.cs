/*
 * Wires its Button's click to leave the current mode: QuitDuty while GameManager is in duty mode,
 * and QuitManagement otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.Managers;

public class BackButton : MonoBehaviour
{

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(onClickDo);
	}

	public void onClickDo()
	{
        if(Singleton<GameManager>.instance.dutyMode)
        {
            Singleton<GameManager>.instance.QuitDuty();
        }
        else
        {
            Singleton<GameManager>.instance.QuitManagement();
        }
	}

}
