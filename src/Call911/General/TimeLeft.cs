namespace Call911.General
{
    using Call911.Managers;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The duty clock: the time left counting down, and the speed buttons with the chosen speed
    /// highlighted.
    /// </summary>
    public class TimeLeft : MonoBehaviour
    {
        public Text timeText;
        public Animator timeAnimator;
        public TimeButton[] speedButtons;
        public float[] speeds = { 0f, 0.2f, 1f, 2f, 4f };

        void Start()
        {
            for (int i = 0; i < speedButtons.Length; i++)
            {
                float speed = speeds[i];
                speedButtons[i].onClick.AddListener(() => changeTimeRequest(speed));
            }
        }

        /// <summary>
        /// Minutes and seconds of duty left.
        /// </summary>
        void Update()
        {
            int seconds = (int)System.Math.Ceiling(GameManager.instance.timeLeft);
            timeText.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        public void changeTimeRequest(float speed)
        {
            GameManager.instance.changeTimeRequest(speed);
        }

        /// <summary>
        /// Lights the button of the speed (none for a speed without a button); locked buttons
        /// can't be pressed.
        /// </summary>
        public void setSpeedHighlight(float speed, bool lockButtons)
        {
            for (int i = 0; i < speedButtons.Length; i++)
            {
                speedButtons[i].setHightlight(speeds[i] == speed);
                speedButtons[i].interactable = !lockButtons;
            }
        }

        /// <summary>
        /// A new duty: the clock leaves its overtime look.
        /// </summary>
        public void clear()
        {
            timeAnimator.Play("DiutyTime");
        }
    }
}
