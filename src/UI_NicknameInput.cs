/*
 * Binds the sibling InputField to the KickItConnect nickname. Start shows the stored nickname if
 * it is non-empty, and each finished edit is saved back through SetUserNickname while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent( typeof( InputField ) )]
public class UI_NicknameInput : MonoBehaviour {

    private InputField myInputField;
    private UnityEngine.Events.UnityAction<string> endEditAction;

    private void Awake()
    {
        myInputField = GetComponent<InputField>(); 
        // The delegate is stored once so that OnDisable removes the very instance OnEnable added;
        // a fresh lambda would not match, and the listener would remain. Awake runs before
        // OnEnable, so the field is set in time.
        endEditAction = ( string x ) => { OnEndEdit( x ); };
    }

    private void Start()
    {
        string name = KickItConnect.Instance.GetUserNickname();
        if( !string.IsNullOrEmpty( name ) )
        {
            myInputField.text = name;
        }
    }

    private void OnEnable()
    {
        myInputField.onEndEdit.AddListener( endEditAction );
    }

    private void OnDisable()
    {
        myInputField.onEndEdit.RemoveListener( endEditAction );
    }

    private void OnEndEdit( string endString )
    {
        KickItConnect.Instance.SetUserNickname( endString );
    }
}
