/// <summary>
/// Empty PropertyAttribute subclasses that carry no data and can serve as field markers.
/// </summary>
public class CharacterMaskAttribute : UnityEngine.PropertyAttribute {}
public class MovementMaskAttribute : UnityEngine.PropertyAttribute {}
