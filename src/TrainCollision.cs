/*
 * Forwards each collision enter, stay and exit event to ParentBody, along with both TrainCollision
 * components. It does this only when the other object has a TrainCollision and ParentBody is set.
 */
using UnityEngine;

public class TrainCollision : MonoBehaviour
{
    public TrainBody
        ParentBody;

    public TrainBody.eTrainCollider
        ColliderType;

    public Collider
        mCollider;

    /// <summary>
    /// Scratch field overwritten by every callback; it holds only the most recent other
    /// TrainCollision.
    /// </summary>
    TrainCollision
        p;

    void OnCollisionEnter ( Collision other )
    {
        p = other.gameObject.GetComponent<TrainCollision> ();
        if (p != null && ParentBody != null) {
            ParentBody.BodyHit ( this,  other, p);
        }
    }

    void OnCollisionStay ( Collision other )
    {
        p = other.gameObject.GetComponent<TrainCollision> ();
        if (p != null && ParentBody != null) {
            ParentBody.BodyStay ( this,  other, p);
        }
    }

    void OnCollisionExit ( Collision other )
    {
        p = other.gameObject.GetComponent<TrainCollision> ();
        if (p != null && ParentBody != null) {
            ParentBody.BodyExit ( this,  other, p);
        }
    }
}
