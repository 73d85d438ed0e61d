/*
 * Refills the holder's filter to maximum once the base WorldItem use succeeds.
 */
using UnityEngine;

public class FilterItem : WorldItem
{
    public override bool Use(Hand hand) {
        if (!base.Use(hand)) return false;
        hand.GetOwner().filter.CurrentIntegrity = hand.GetOwner().filter.MaximumIntegrity;
        return true;
    }

    
}
