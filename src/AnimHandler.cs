/*
 * Animation-event receiver: when a coin's animation ends, it tells the Fruit component on the
 * parent object that the coin was picked up.
 */
using UnityEngine;


public class AnimHandler : MonoBehaviour {

    public eRoadObjectType objectType;

    public AnimHandler()
    {
        
    }

    /// <summary>
    /// Only the Coin type reacts. A parent without a Fruit component is ignored.
    /// </summary>
    public void animEnded(float p)
    {
        switch(objectType)
        {
            case eRoadObjectType.Coin:
            {
                Fruit f = gameObject.transform.parent.GetComponent<Fruit>();
                if(f != null)
                {
                    f.coinPickedUp();
                }
            }break;
        }
    }
}
