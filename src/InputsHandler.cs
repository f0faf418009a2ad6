/*
 * Each frame, passes the mouse's screen position to the Player on the same GameObject, then calls
 * Player.Fire once per left-button press. Updating the position first means Fire uses this frame's
 * aim.
 */
using UnityEngine;

public class InputsHandler : MonoBehaviour
{
    [SerializeField] Camera mainCamera;
    Player _player;
    Vector3 mousePos;

    void Start()
    {
        _player = gameObject.GetComponent<Player>();
    }

    void Update()
    {
        MousePosUpdate();
        CheckAllInputs();
    }

    void CheckAllInputs() 
    {   

        if(Input.GetKeyDown(KeyCode.Mouse0)) 
        {
            CallFireButton();
        }
    }

    void MousePosUpdate() 
    {
        mousePos = Input.mousePosition;
        _player.UpdateMousePos(mousePos);
    }

    void CallFireButton() 
    {
        _player.Fire();
    }
}
