/// <summary>
/// Empty MonoBehaviour with no fields or methods.
/// </summary>
public class BelviriaValuePotion : UnityEngine.MonoBehaviour
{

}
