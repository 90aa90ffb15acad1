using UnityEngine;

/// <summary>A slot for one of a kart's parts on the garage windows.</summary>
public class UIComponentSlot : MonoBehaviour
{
}
