/*
 * Centres an accepted object horizontally between a character's two hands when the accepting
 * container is tagged Unknown or CharHandR, then raises it by a height chosen by character type.
 * With placeToLeg set, it follows the character instead. It snaps to the character's base on
 * acceptance and on every stance change, and moves to foot height when the feet container receives
 * an object. These subscriptions are undone on removal or discard.
 */
using UnityEngine;

namespace Zalmera
{
public class BetweenHands : MonoBehaviour {
    /// <summary>
    /// Extra heights added after centring, one per character group; zero means no lift.
    /// </summary>
    public float yIncreaseDad;
    public float yIncreaseMom;
    public float yIncreaseTeen;
    public float yIncreaseKid;

    /// <summary>
    /// Also decides in Start whether the removal handlers are hooked, so changing it later does not
    /// change that wiring.
    /// </summary>
    public bool placeToLeg;

    PickController pc;
    Zalmera.CharController charController;

    void Start()
    {
        pc = GetComponent<PickController>();
        pc.OnWasAccepted += HandleWasAccepted;
        if (placeToLeg)
        {
            pc.OnWasRemoved += HandleRemovedObject;
            pc.OnWasDiscarded += HandleRemovedObject;
        }
    }
    
    void HandleWasAccepted(Container cont)
    {
        // Kept for the placeToLeg handlers, which read it later. It is found from the container's
        // parents, while the hand transforms below are found from this object's parents.
        charController = cont.GetComponentInParent<Zalmera.CharController>();

        if (cont.tagName == TagName.Unknown || cont.tagName == TagName.CharHandR)
        {
            if (null != charController)
            {
                var leftHandTrans = GetComponentInParent<Zalmera.CharController>().LeftHand.container.transform;
                var rightHandTrans = GetComponentInParent<Zalmera.CharController>().RightHand.container.transform;

                // Example: hands at x = 1 and x = 3 put the object at x = 2, with y and z kept.
                transform.position = new Vector3((leftHandTrans.position.x + rightHandTrans.position.x)/2,
                    transform.position.y,
                    transform.position.z);

                if (placeToLeg)
                {
                    // Called directly so the object is placed at once; the stance value itself is
                    // ignored.
                    HandleChangeState(Zalmera.CharController.StanceTypes.STANDING);
                    charController.Feet.container.OnReceivedObject += HandleReceivedShoe;
                    charController.OnChangeState += HandleChangeState;
                }

                // The lift is added after any leg placement, so it adds to that height; unlisted
                // character types get none.
                switch(charController.CharType)
                {
                    case Zalmera.CharController.CharacterType.BOY:
                    case Zalmera.CharController.CharacterType.GIRL:
                        if (yIncreaseKid != 0) transform.position += new Vector3(0, yIncreaseKid, 0);
                        break;
                    case Zalmera.CharController.CharacterType.TEENBOY:
                    case Zalmera.CharController.CharacterType.TEENGIRL:
                        if (yIncreaseTeen != 0) transform.position += new Vector3(0, yIncreaseTeen, 0);
                        break;
                    case Zalmera.CharController.CharacterType.MOM:
                        if (yIncreaseMom != 0) transform.position += new Vector3(0, yIncreaseMom, 0);
                        break;
                    case Zalmera.CharController.CharacterType.DAD:
                        if (yIncreaseDad != 0) transform.position += new Vector3(0, yIncreaseDad, 0);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Lines up the two polygon colliders: character y plus its collider offset y, minus this
    /// object's offset y. Example: character at y 0 with offset -1 and this offset 0.5 gives y
    /// -1.5.
    /// </summary>
    void HandleReceivedShoe(PickController pc)
    {
        transform.position = new Vector3(
            transform.position.x,
            //shoe up to foot
            charController.transform.position.y + charController.GetComponent<PolygonCollider2D>().offset.y -
                GetComponent<PolygonCollider2D>().offset.y,
            transform.position.z);
    }

    void HandleRemovedObject(Container cont)
    {
        // Same tag test as on acceptance, so only those containers unhook the handlers, using the
        // charController stored then.
        if (cont.tagName == TagName.Unknown || cont.tagName == TagName.CharHandR)
        {
            if (null != cont.GetComponentInParent<Zalmera.CharController>())
            {
                charController.Feet.container.OnReceivedObject -= HandleReceivedShoe;
                charController.OnChangeState -= HandleChangeState;
            }
        }
    }

    /// <summary>
    /// Sets x to the character's x and y to the difference of the two PolyCollBasePoint values.
    /// </summary>
    void HandleChangeState(Zalmera.CharController.StanceTypes stance)
    {
        if (placeToLeg)
        {
            transform.position = new Vector3(charController.transform.position.x,
                charController.transform.position.y + charController.GetComponent<PickController>().PolyCollBasePoint - GetComponent<PickController>().PolyCollBasePoint,
                transform.position.z);
        }
    }
}
}
