/*
 * Wires the sibling Button's click to SocialSystem.PositiveFeedback, doing nothing if no
 * SocialSystem instance exists at click time.
 */
using UnityEngine;
using NorviLia;

namespace ObraBex
{
	public class RateButtonWrapper : MonoBehaviour {
	    UnityEngine.UI.Button btn;
	    public void Start()
	    {
	        btn = GetComponent<UnityEngine.UI.Button>();
	        btn.onClick.AddListener(delegate {
	            if( SocialSystem.Instance != null )
	            {
	            	SocialSystem.Instance.PositiveFeedback();
	            }
	        });
	    }

	}
}
