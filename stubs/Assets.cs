// Stand-ins for two bought assets: the bike controller (controlHub) and the third-person controller's
// joystick (InvectorJoystick), with just the fields that the gameplay script writes and reads.
using UnityEngine;

public class controlHub : MonoBehaviour
{
    public float Vertical, Horizontal;
    public bool rearBrakeOn, inStunt, crashed;
}

public class InvectorJoystick : MonoBehaviour
{
    public bool stopMovement;
}

// Stand-in for DOTween: the gameplay script imports this namespace and uses nothing from it.
namespace DG.Tweening
{
    public static class DOTween { }
}
