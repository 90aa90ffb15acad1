/*
 * Display data for one kart component slot, extending Item with slot-specific fields.
 */
using UnityEngine;

public class CarComponent : Item
{
    public ComponentType componentType;
    public Color iconColor;
    public Color labelColor;
    public string levelLabel;

    public int nflag;

    public bool isEmpty;

    public int index;
}
