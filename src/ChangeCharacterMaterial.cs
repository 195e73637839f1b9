/// <summary>
/// The same owned or holo look, for the menu's suits.
/// </summary>
public class ChangeCharacterMaterial : ChangeMaterial
{
}
