namespace ObleNia.Models;

/// <summary>
/// Geographic coordinates of a branch.
/// </summary>
public sealed class Location
{
    /// <summary>Latitude in degrees.</summary>
    public double Lat { get; set; }

    /// <summary>Longitude in degrees.</summary>
    public double Lon { get; set; }
}
