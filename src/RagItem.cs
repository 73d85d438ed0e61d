/*
 * Puts the hand into cleaning mode when used and destroys itself when that use ends.
 */
using UnityEngine;

public class RagItem : WorldItem
{
    public override bool Use(Hand hand) {
        if (!base.Use(hand)) return false;
        hand.SetCleaning(true);
        return true;
    }

    public override void EndUse(Hand cleaningHand) {
        GracefullyDestroy();
    }
}
