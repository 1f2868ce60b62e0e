/// <summary>
/// Adds nothing to RayProjectile; only its prefab sets it apart.
/// </summary>
public class StingProjectile : RayProjectile {
}
