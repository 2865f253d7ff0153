/*
 * Plays the projectile animations for a bubble's combo: ONE_TWO fires the horizontal animator,
 * ONE_THREE fires the horizontal and both diagonal ones, and any other pattern does nothing.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BubbleComboActivator : MonoBehaviour
{
    [SerializeField] private Animator comboAnimatorHorizontal;
    [SerializeField] private Animator comboAnimatorUpRight;
    [SerializeField] private Animator comboAnimatorUpLeft;

    public void ActivateCombo(BoardComboController.ComboPattern pattern)
    {
        switch (pattern)
        {
            case BoardComboController.ComboPattern.ONE_TWO:
                Combo_OneTwo();
                break;
            case BoardComboController.ComboPattern.ONE_THREE:
                Combo_OneThree();
                break;
        }
    }

    private void Combo_OneThree()
    {
        PlayAnimation(comboAnimatorHorizontal);
        PlayAnimation(comboAnimatorUpRight);
        PlayAnimation(comboAnimatorUpLeft);
    }

    private void Combo_OneTwo()
    {
        PlayAnimation(comboAnimatorHorizontal);
    }

    private void PlayAnimation(Animator animator)
    {
        // An Animator does not run on an inactive object, so the object is turned on before the
        // ColliderProjectiles state plays.
        animator.gameObject.SetActive(true);
        animator.Play("ColliderProjectiles");
    }
}
