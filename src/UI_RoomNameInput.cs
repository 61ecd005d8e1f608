/*
 * Keeps the sibling InputField in step with the KickItConnect private room name. Start loads a
 * stored non-empty name into the field, and every edit the user finishes is passed to
 * SetPrivateRoomName.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( InputField ) )]
public class UI_RoomNameInput : MonoBehaviour {

    private InputField myInputField;
    private UnityEngine.Events.UnityAction<string> endEditAction;

    private void Awake()
    {
        myInputField = GetComponent<InputField>(); 
        // A single delegate instance is kept so RemoveListener in OnDisable matches the one
        // AddListener registered; otherwise disabling would leave the handler attached.
        endEditAction = ( string x ) => { OnEndEdit( x ); };
    }

    private void Start()
    {
        string roomName = KickItConnect.Instance.GetPrivateRoomName();
        if( !string.IsNullOrEmpty( roomName ) )
        {
            myInputField.text = roomName;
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
        KickItConnect.Instance.SetPrivateRoomName( endString );
    }
}
