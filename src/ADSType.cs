/// <summary>
/// Ad networks by fixed integer code, with None as -1 for no network.
/// </summary>
public enum ADSType
{
    None = -1,
    Google = 0,
    FaceBook = 1,
    AppLovin = 2,
    Unity = 3
}
