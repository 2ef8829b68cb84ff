/*
 * Marks a spot in the scene where one decor item can stand. On Awake the spot starts free,
 * subscribes to object taps and registers with the decor controller. A tap on its own collider
 * asks the controller to open the decor store for this spot, and the controller then calls
 * OccupyPlace or FreePlace to track which decor sits here.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class DecorPlace : MonoBehaviour
    {
        [SerializeField]
        private int id;

        public int Id
        {
            get
            {
                return id;
            }
        }

        public bool IsFree { get; private set; }
        public int DecorId { get; private set; }

        private Collider tapCollider;

        private void Awake()
        {
            IsFree = true;
            
            GameController.InputController.OnTapOnObject += TapOnObject;
            GameController.DecorController.RegisterDecorPlace(this);

            tapCollider = gameObject.GetComponent<Collider>();
        }

        private void OnDestroy()
        {
            GameController.InputController.OnTapOnObject -= TapOnObject;
            GameController.DecorController.UnregisterDecorPlace(this);
        }

        private void TapOnObject(Collider targetCollider, bool isForceTouch)
        {
            //If user touch the map in place - open decor store
            if (targetCollider == tapCollider)
            {
                GameController.DecorController.OpenDecorStore(this);
            }
        }

        public void OccupyPlace(int decorId)
        {
            DecorId = decorId;
            IsFree = false;
        }

        public void FreePlace()
        {
            // -1 is the same not-placed marker that the saved decor data uses for PlaceId.
            DecorId = -1;
            IsFree = true;
        }
    }
}
