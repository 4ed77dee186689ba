/*
 * Carries no behaviour, because its Start method is empty.
 */
using UnityEngine;

namespace Zalmera
{
    public class HeartBar : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
