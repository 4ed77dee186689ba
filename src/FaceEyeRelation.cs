/*
 * Unity component with four public Container fields, assignable in the Inspector.
 */
using UnityEngine;
namespace Zalmera {
public class FaceEyeRelation : MonoBehaviour
{
    public Container LeftEye;
    public Container RightEye;
    
    public Container FaceSticker;
    public Container Shampoo;
}
}
