/*
 * Shows, hides or toggles the attached GameObject by its own active flag; the methods are virtual
 * so subclasses such as DetailsPanel can override them.
 */
using UnityEngine;

namespace Call911.GUI
{
    public class BaseWindow : MonoBehaviour
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void ChangeState()
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
            else
                gameObject.SetActive(true);
        }

    }
}
