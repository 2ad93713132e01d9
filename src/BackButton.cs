using UnityEngine;


//Backbutton
public class BackButton : MonoBehaviour
{
}
