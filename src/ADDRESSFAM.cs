/// <summary>
/// Address family of a network address: IPv4 or IPv6.
/// </summary>
public enum ADDRESSFAM {
    IPv4,
    IPv6
}
