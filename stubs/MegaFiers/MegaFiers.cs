// Stand-in for the MegaFiers mesh-deformation plugin: only the type names the game's modifier context holds.
public class MegaBox3
{
}

public class MegaModifiers
{
}
