/*
 * Relays this object's physics contacts to subscribed delegates, passing the contact and this
 * component so a listener knows which side reported it. Collision-enter listeners fire only when
 * the other object also has a ColliderMessage; the tag and trigger-enter listeners fire for any
 * contact.
 */
using UnityEngine;

public class ColliderMessage : MonoBehaviour
{
    public enum ColliderType
    {
        None,
        Player,
        EveryMan,
        AIMan,
        Heeler,
    }

    public ColliderType mColliderType;

    public ED_2Param<Collision, ColliderMessage> ED_CollisionTag;
    public ED_2Param<Collision, ColliderMessage> ED_CollisionEnter;
    public ED_2Param<Collider,ColliderMessage>ED_TriggerEnter;
    public ED_2Param<Collider,ColliderMessage>ED_TriggerStay;

    void OnCollisionEnter(Collision ball)
    {
        if (ball.gameObject.GetComponent<ColliderMessage>() != null)
        {
            ED_CollisionEnter?.Invoke(ball,this);

        }
        ED_CollisionTag?.Invoke(ball,this);
    }
    void OnTriggerEnter(Collider ball)
    {
     
        ColliderMessage cheeker = ball.gameObject.GetComponent<ColliderMessage>();

        ED_TriggerEnter?.Invoke(ball, this);

    }





}
