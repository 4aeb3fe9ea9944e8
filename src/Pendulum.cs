/*
 * A ball swinging on a HingeJoint2D, with a LineRenderer as the rope. Each LateUpdate draws the
 * line from the hinge object to the ball at z -1. Outside play mode, it also snaps the ball to the
 * hinge position minus connectedAnchor, so editing the anchor moves the ball in the editor. Gizmos
 * show the anchors, the rope and activeRange to the left. hingleJointTrans is cached in DoStart
 * and read by both the gizmos and LateUpdate.
 */
using UnityEngine;
using DG.Tweening;

public class Pendulum : DynamicObjectBase
{
    public HingeJoint2D hingleJoint;
    public Transform ball;
    public LineRenderer line;
    public float ballInitGravity = 1f;

    private Transform hingleJointTrans;

    public override void DoStart()
    {
        hingleJointTrans = hingleJoint.gameObject.transform;
    }



    void OnDrawGizmos()
    {
        // Nothing is drawn until myTransform has been set.
        if (myTransform != null)
        {
            if (hingleJoint != null)
            {
                Gizmos.color = Color.red;
                Vector3 fixedPos = hingleJointTrans.position;
                // Red line from hinge position minus anchor to hinge position minus
                // connectedAnchor; both anchors are applied negated.
                Gizmos.DrawLine(new Vector3(fixedPos.x - hingleJoint.anchor.x, -1 * hingleJoint.anchor.y + fixedPos.y, 0), new Vector3(-1 * hingleJoint.connectedAnchor.x + fixedPos.x, -1 * hingleJoint.connectedAnchor.y + fixedPos.y, 0));

                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(new Vector3(fixedPos.x, fixedPos.y, 0), new Vector3(ball.position.x, ball.position.y, 0));
            }

            Vector3 pos = myTransform.position;
            Gizmos.color = Color.blue;
            // Blue line of length activeRange to the left of the pendulum.
            Gizmos.DrawLine(pos, pos + Vector3.left * activeRange);

        }
    }

    void LateUpdate()
    {
        line.SetPosition(0, new Vector3(hingleJointTrans.position.x, hingleJointTrans.position.y, -1));
        line.SetPosition(1, new Vector3(ball.position.x, ball.position.y, -1));

        if (ball != null && !Application.isPlaying)
        {
            // With the hinge at (4,6) and connectedAnchor (0,3), the ball goes to (4,3,0).
            ball.position = new Vector3(-1 * hingleJoint.connectedAnchor.x + hingleJointTrans.position.x, -1 * hingleJoint.connectedAnchor.y + hingleJointTrans.position.y, 0);
        }
    }
}
