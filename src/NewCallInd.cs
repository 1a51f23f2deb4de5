using UnityEngine;
using UnityEngine.UI;
using Call911.GUI;
using Call911.General;
using Call911.Managers;

/**
 * Description: Handles new call indicator system behavior.
 */
public class NewCallInd : BaseWindow
{
    [SerializeField]
    public Image timeToAnswer;
    public bool hidden = false;
    /// <summary>
    /// Static, so shared by all indicators. It is in the same units as getGameTimeDelta.
    /// </summary>
    public static float TIME_TO_ANSWER = 10f;
    public float timeLeft = 0f;
    public Conversation conversation;

    void Start()
    {
    }

    void Update()
    {
        if (!hidden)
        {
            // Game-time delta lets the countdown follow game speed. The fill falls from 1 to 0, so
            // 4 left of 10 shows 0.4.
            timeLeft -= GameManager.instance.getGameTimeDelta();
            timeToAnswer.fillAmount = timeLeft / TIME_TO_ANSWER;
            //Failure case
            if (timeLeft <= 0 && conversation != null)
            {
                GameManager.instance.newCallFailed(conversation);
                hideIndicator();
            }
        }
    }
    /**
	 *  Description: Function hides indicator.
	 */
    public void hideIndicator()
    {
        hidden = true;
        GetComponent<Animator>().Play("NewCallVanishing");
        foreach (var asc in GetComponents<AudioSource>()) asc.Stop();
    }


    /**
	 *  Description: Function shows indicator.
	 */
    public void showIndicator()
    {
        hidden = false;
        GetComponent<Animator>().Play("NewCallSlidingUp");
        foreach (var asc in GetComponents<AudioSource>()) asc.Play();
    }

    /**
	 *  Description: Function triggers when new call is enqued and activate timer to answer.
	 */
    void Enqued()
    {
        // The bar and timer are reset before the indicator shows.
        timeToAnswer.fillAmount = 1f;
        timeLeft = TIME_TO_ANSWER;
        showIndicator();
    }

    /**
	 *  Description: Function triggers when new call is answered in time.
	 */
    public void newCallAnswered()
    {
        // Answers after hiding, such as after a timeout, are ignored.
        if (!hidden)
        {
            GameManager.instance.newCallAnswered(conversation);
        }

    }

    /**
	 *  Description: Function gets new call info, spawns and updates indicator.
	 *  Parameters:
	 *  Conversation call - the incoming call.
	 */
    public void newCall(Conversation call)
    {
        this.conversation = call;
        // Resets game speed to 1 before the countdown starts.
        GameManager.instance.SetTimeSpeedMx(1f, false);
        Enqued();
    }
}
