// Stand-in for the game's API (its Mafi.* assemblies): plain unit types with the conversions the
// mod calls. The stand-in counts 10 simulation ticks a second and takes a tile as 2 meters.
using System.Globalization;

namespace Mafi;

/// <summary>
/// This stub holds a plain double, so values are not rounded to a fixed-point step as the game's
/// Fix32 values are.
/// </summary>
public readonly struct Fix32 {
    public static readonly Fix32 Zero = 0;
    public static readonly Fix32 Half = 0.5.ToFix32();
    public static readonly Fix32 Quarter = 0.25.ToFix32();

    public readonly double Value;

    public Fix32(double value) {
        Value = value;
    }

    public static implicit operator Fix32(int value) => new Fix32(value);

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}

public readonly struct Quantity {
    public readonly int Value;

    public Quantity(int value) {
        Value = value;
    }

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}

public readonly struct Duration {
    public const int TICKS_PER_SECOND = 10;
    public static readonly Duration OneTick = new Duration(1);

    public readonly int Ticks;

    public Duration(int ticks) {
        Ticks = ticks;
    }

    public override string ToString() => ((double)Ticks / TICKS_PER_SECOND).ToString(CultureInfo.InvariantCulture) + " s";
}

public readonly struct Percent {
    public static readonly Percent Zero = default;

    public readonly int Value;

    public Percent(int value) {
        Value = value;
    }

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + "%";
}

public readonly struct RelTile1i {
    public readonly int Value;

    public RelTile1i(int value) {
        Value = value;
    }
}

public readonly struct RelTile1f {
    public const double METERS_PER_TILE = 2.0;
    public static readonly RelTile1f Zero = default;

    public readonly Fix32 Value;

    public RelTile1f(Fix32 value) {
        Value = value;
    }
}

public readonly struct RelTile2f {
    public readonly Fix32 X;
    public readonly Fix32 Y;

    public RelTile2f(Fix32 x, Fix32 y) {
        X = x;
        Y = y;
    }

    public RelTile2f(RelTile1f x, RelTile1f y) : this(x.Value, y.Value) { }
}

public readonly struct RelTile3f {
    public readonly Fix32 X;
    public readonly Fix32 Y;
    public readonly Fix32 Z;

    public RelTile3f(Fix32 x, Fix32 y, Fix32 z) {
        X = x;
        Y = y;
        Z = z;
    }
}

public readonly struct ThicknessTilesF {
    public static readonly ThicknessTilesF Zero = default;

    public readonly Fix32 Value;

    public ThicknessTilesF(Fix32 value) {
        Value = value;
    }
}

public readonly struct AngleDegrees1f {
    public readonly Fix32 Value;

    public AngleDegrees1f(Fix32 value) {
        Value = value;
    }
}

public readonly struct Vector3f {
    public readonly Fix32 X;
    public readonly Fix32 Y;
    public readonly Fix32 Z;

    public Vector3f(Fix32 x, Fix32 y, Fix32 z) {
        X = x;
        Y = y;
        Z = z;
    }
}

public readonly struct ColorRgba {
    public static readonly ColorRgba Gray = new ColorRgba(0.5f, 0.5f, 0.5f, 1f);
    public static readonly ColorRgba DarkGray = new ColorRgba(0.25f, 0.25f, 0.25f, 1f);

    public readonly float R;
    public readonly float G;
    public readonly float B;
    public readonly float A;

    public ColorRgba(float r, float g, float b, float a) {
        R = r;
        G = g;
        B = b;
        A = a;
    }
}

public static class Fix32Extensions {
    public static Fix32 ToFix32(this double value) => new Fix32(value);
}

public static class QuantityExtensions {
    public static Quantity Quantity(this int value) => new Quantity(value);
}

public static class DurationExtensions {
    public static Duration Seconds(this int seconds) => new Duration(seconds * Duration.TICKS_PER_SECOND);

    public static Duration Minutes(this int minutes) => (minutes * 60).Seconds();
}

public static class PercentExtensions {
    public static Percent Percent(this int value) => new Percent(value);
}

public static class RelTile1iExtensions {
    public static RelTile1i Tiles(this int tiles) => new RelTile1i(tiles);
}

public static class RelTile1fExtensions {
    public static RelTile1f Tiles(this double tiles) => new RelTile1f(tiles.ToFix32());

    public static RelTile1f Meters(this double meters) => (meters / RelTile1f.METERS_PER_TILE).Tiles();
}

public static class ThicknessTilesFExtensions {
    public static ThicknessTilesF MetersThick(this double meters) => new ThicknessTilesF((meters / RelTile1f.METERS_PER_TILE).ToFix32());
}

public static class AngleDegrees1fExtensions {
    public static AngleDegrees1f Degrees(this int degrees) => new AngleDegrees1f(degrees);
}
