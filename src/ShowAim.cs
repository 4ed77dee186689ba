/*
 * Shows a tinted aim point while the object is held and hides it on release by setting alpha to 0.
 */
using UnityEngine;
namespace Zalmera
{
    public class ShowAim : MonoBehaviour
    {
        public SpriteRenderer point;
        public float alpha = 100;
        PickController pc;
        Vector4 color;

        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;

            // Turns a 0–255 alpha into Unity's 0–1 range: the 100s cancel, so the default 100
            // becomes 100/255 ≈ 0.39.
            alpha = (100 * alpha) / (100 * 255);
        }

        void HandleMouseDown()
        {
            point.color = new Vector4(0.4f, 1f, 1f, alpha);
        }

        void HandleMouseUp()
        {
            point.color = new Vector4(0.4f, 1f, 1f, 0f);
        }
    }
}
