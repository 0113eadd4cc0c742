using UnityEngine;

public class IdentifierInt : MonoBehaviour
{
    public int Identifier;
}
