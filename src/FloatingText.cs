/*
 * When enabled, schedules its own deactivation after the length of the animator's current clip on
 * layer 0 and caches the text that SetText writes.
 */
using UnityEngine;
using TMPro;
public class FloatingText : MonoBehaviour
{
    public Animator animator;
    private TextMeshProUGUI damageText;

    private void OnEnable()
    {
        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        Invoke("DeactivateObject", clipInfo[0].clip.length);
        damageText = animator.GetComponent<TextMeshProUGUI>();
    }

    public void DeactivateObject()
    {
        gameObject.SetActive(false);
    }

    public void SetText(string text)
    {
        damageText.text = text;
    }
}
