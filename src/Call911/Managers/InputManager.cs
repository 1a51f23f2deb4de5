/*
 * Singleton that answers platform queries and holds a camera and cursor texture assigned from
 * outside; its start and initialization hooks do nothing.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Managers{
    public class InputManager: Singleton<InputManager>{
        public Camera camera;
        public Texture2D cursor;

    	void Start () {
    	}

    	/// <summary>
        /// Initializes the singleton.
        /// </summary>
    	protected override void InitializeSingleton () {
    	}

    	public bool IsMobile{
          get{
            return Application.isMobilePlatform;
          }
        }
        public bool IsStandalone{
          get{
            // True in the editor or web player, or on any platform that is neither console nor
            // mobile.
            return (Application.isEditor || Application.isWebPlayer || !(Application.isConsolePlatform || Application.isMobilePlatform));
          }
        }
    }
}
