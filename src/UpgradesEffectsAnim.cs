/*
 * Caches the object's Animator on Start and lets other code switch its UpgradeSpecialEffects flag
 * off.
 */
using UnityEngine;

public class UpgradesEffectsAnim : MonoBehaviour
{
    private Animator upgradesEffectsAnimator;


    void Start()
    {
        upgradesEffectsAnimator = GetComponent<Animator>();
    }

    public void setAnimStats()
    {
        upgradesEffectsAnimator.SetBool("UpgradeSpecialEffects", false);    
    }
}
