// Replaces the NGUI plug-in (UIFont): a bitmap font a UILabel can use. It holds no art here.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
