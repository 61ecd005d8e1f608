using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a text that the caller has already translated, on the UI Text beside it.
/// </summary>
[RequireComponent(typeof(Text))]
public class TranstatedText : MonoBehaviour
{
    public void SetText(string text)
    {
        GetComponent<Text>().text = text;
    }
}
