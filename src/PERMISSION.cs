/// <summary>
/// Keys of the permission result dictionary, by their names.
/// </summary>
public enum PERMISSION {
    IMEI,
    GPS,
    STRORAGE
}
