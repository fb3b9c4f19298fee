/// <summary>
/// Extension mapping a pet element to the brick kind of the same name, with Wind going to Air and
/// any other element to None.
/// </summary>
public static class ElementTransfer
{
    public static eBrickKind GetBrickKind(this PetElementType ele)
    {
        switch (ele)
        {
            case PetElementType.Earth:
                return eBrickKind.Earth;
            case PetElementType.Water:
                return eBrickKind.Water;
            case PetElementType.Fire:
                return eBrickKind.Fire;
            case PetElementType.Wind:
                return eBrickKind.Air;
            default:
                return eBrickKind.None;
        }
    }
}
