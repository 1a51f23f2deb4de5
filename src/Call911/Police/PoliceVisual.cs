namespace Call911.Police
{
    using Call911.Behaviour;
    using Call911.General;
    using Call911.Managers;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// How a unit looks on the map: icon and pin, the seats for people it carries, the siren, the
    /// selection mark, the state panel and the radio bubble.
    /// </summary>
    public class PoliceVisual : BaseComponent<PoliceBase>, IEventSubscriber
    {
        /// <summary>
        /// Alpha of an empty seat; a taken seat is opaque.
        /// </summary>
        private const float EMPTY_SEAT_ALPHA = 0.3f;

        public Image icon;
        public Graphic pin;
        public Transform seatsTransform;
        public Animator syrene;
        public GameObject selection;
        public GameObject status;
        public Image statusIcon;
        public Text statusText;
        public Text radioText;

        private float radioTimeLeft;

        public void showStatus(bool show)
        {
            status.SetActive(show);
        }

        public void SubscribeToEvents(GameEvents events)
        {
            events.OnPoliceSelect += onPoliceSelect;
        }

        public void UnSubscribeFromEvents(GameEvents events)
        {
            events.OnPoliceSelect -= onPoliceSelect;
        }

        public void setSyreneNone()
        {
            syrene.Play("None");
        }

        public void setSyreneRed()
        {
            syrene.Play("Red");
        }

        public void setSyreneBlue()
        {
            syrene.Play("Blue");
        }

        /// <summary>
        /// Adds an empty seat under parent in the unit's colour.
        /// </summary>
        public void addSeat(Transform parent, Color color)
        {
            Image seat = new GameObject("Seat").AddComponent<Image>();
            seat.transform.SetParent(parent, false);
            seat.color = new Color(color.r, color.g, color.b, EMPTY_SEAT_ALPHA);
        }

        /// <summary>
        /// Shows the first taken seats as taken and the rest as empty.
        /// </summary>
        public void fillSeats(int taken)
        {
            for (int i = 0; i < seatsTransform.childCount; i++)
            {
                Image seat = seatsTransform.GetChild(i).GetComponent<Image>();
                Color color = seat.color;
                color.a = i < taken ? 1f : EMPTY_SEAT_ALPHA;
                seat.color = color;
            }
        }

        /// <summary>
        /// Shows a radio line over the unit for time game seconds.
        /// </summary>
        public void showRadio(string text, float time)
        {
            radioText.text = text;
            radioText.gameObject.SetActive(true);
            radioTimeLeft = time;
        }

        private void onPoliceSelect(PoliceBase police)
        {
            selection.SetActive(police == BaseObject);
        }

        private void Update()
        {
            PoliceBehaviourComponent behaviour = BaseObject.behaviour;
            if (behaviour != null)
            {
                behaviour.checkCacheUpdate();
                statusIcon.sprite = behaviour.getStateIconCached();
                statusText.text = behaviour.getStateNameCached();
            }
            if (radioTimeLeft > 0f)
            {
                radioTimeLeft -= GameManager.instance.getGameTimeDelta();
                if (radioTimeLeft <= 0f)
                {
                    radioText.gameObject.SetActive(false);
                }
            }
        }
    }
}
