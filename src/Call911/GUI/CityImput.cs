namespace Call911.GUI
{
    using Call911.Managers;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Mouse input on the city map. While a bought building is being placed, a left press places
    /// it and Return cancels it; during a duty a right press sends the selected unit (or a
    /// reinforcement) to the point. rightClickNum counts right presses for the reinforcement
    /// placing.
    /// </summary>
    public class CityImput : MonoBehaviour
    {
        public static int rightClickNum;

        void Update()
        {
            Transform placing = ManagmentManager.instance.UIRootAssignment;
            if (placing.gameObject.activeSelf)
            {
                if (Input.GetMouseButtonDown(0))
                    ManagmentManager.instance.placeInfrastructure(mapPoint());
                else if (Input.GetKeyDown(KeyCode.Return))
                    placing.Find("Canvas/ReturnButton").GetComponent<Button>().onClick.Invoke();
            }
            else if (GameManager.instance.dutyMode && Input.GetMouseButtonDown(1))
            {
                if (UnitsTab.instance.checkReinforceHandler())
                    rightClickNum++;
                GameManager.instance.mapPointSelected(mapPoint());
            }
        }

        /// <summary>
        /// The point of the map (z = 0) under the mouse.
        /// </summary>
        private Vector3 mapPoint()
        {
            Vector3 point = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
            point.z = 0f;
            return point;
        }
    }
}
