namespace Call911.GameLogic
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// One entry of a report's on-site window: a scene element or a team member on site, with its
    /// name and state, and the flashes of a fight (hit, vest, shot and the line to the target). A
    /// member's entry can be dragged onto an element's entry to order the member to work on it.
    /// </summary>
    public class OnSiteElementUI : MonoBehaviour, IDragHandler, IDropHandler
    {
        /// <summary>
        /// Seconds a flash stays up.
        /// </summary>
        private const float FLASH_TIME = 0.5f;

        public Image icon;
        public Image overlay;
        public Image hit;
        public Text hitText;
        public Image vest;
        public Image shot;
        public RectTransform line;
        public Text label;

        public EventElement element;
        public TeamMember member;

        private float flash;
        private string shownOverlay;

        public void setForElement(EventElement el)
        {
            element = el;
            EventPerson person = el as EventPerson;
            string picture = person != null ? person.appearance.photo : el.iconName;
            if (picture != null)
            {
                icon.sprite = Resources.Load<Sprite>(picture);
            }
            DragableTagPoliceman tag = icon.GetComponentInChildren<DragableTagPoliceman>();
            if (person != null && tag != null)
            {
                tag.personType.sprite = person.getTypeSprite();
            }
        }

        public void setForMember(TeamMember teamMember)
        {
            member = teamMember;
            icon.sprite = Resources.Load<Sprite>(teamMember.appearance.photo);
        }

        public void showDamage(int value)
        {
            hitText.text = value.ToString();
            show(hit);
        }

        public void showVest()
        {
            show(vest);
        }

        public void fire()
        {
            show(shot);
        }

        /// <summary>
        /// Spans the line between this entry and the entry of the member's target.
        /// </summary>
        public void drawLine()
        {
            OnSiteElementUI target = member != null ? member.getFightingElem() : null;
            if (target == null)
            {
                return;
            }
            Vector3 from = transform.position;
            Vector3 to = target.transform.position;
            line.position = (from + to) / 2;
            line.sizeDelta = new Vector2(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y));
            show(line);
        }

        private void show(Component flashed)
        {
            flashed.gameObject.SetActive(true);
            flash = FLASH_TIME;
        }

        private void Update()
        {
            label.text = member != null ? member.getText() : element.getName();
            if (element != null && element.overlay != shownOverlay)
            {
                shownOverlay = element.overlay;
                overlay.gameObject.SetActive(shownOverlay != null);
                overlay.sprite = Resources.Load<Sprite>(shownOverlay);
            }
            if (flash > 0 && (flash -= Time.deltaTime) <= 0)
            {
                hit.gameObject.SetActive(false);
                vest.gameObject.SetActive(false);
                shot.gameObject.SetActive(false);
                line.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Nothing moves; having a drag handler is what lets a member's entry be dragged onto an
        /// element.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// A member's entry dropped here orders that member to this element.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            OnSiteElementUI dragged = eventData.pointerDrag.GetComponent<OnSiteElementUI>();
            if (element != null && dragged != null && dragged.member != null)
            {
                dragged.member.tryToResolve(element);
            }
        }
    }
}
