// Stand-in for the game's API (its Mafi.* assemblies), written from what the mod calls.
using System;

namespace Mafi {
    /// <summary>A value that may be absent.</summary>
    public readonly struct Option<T> {
        private readonly T m_value;

        public bool HasValue { get; }

        public T Value => HasValue ? m_value : throw new InvalidOperationException("Option has no value.");

        public static Option<T> None => default;

        private Option(T value) {
            m_value = value;
            HasValue = value != null;
        }

        public static Option<T> Some(T value) => new Option<T>(value);

        public static implicit operator Option<T>(T value) => new Option<T>(value);

        public static implicit operator Option<T>(Option none) => default;
    }

    /// <summary>The untyped empty option, and the typed one's maker.</summary>
    public readonly struct Option {
        public static readonly Option None = default;

        public static Option<T> Some<T>(T value) => Option<T>.Some(value);
    }

    public static class OptionExtensions {
        public static Option<T> SomeOption<T>(this T value) => Option<T>.Some(value);
    }

    public static class Log {
        public static void Warning(string message) => Console.Error.WriteLine("[warning] " + message);
    }

    public sealed class DependencyResolver { }

    public sealed class DependencyResolverBuilder { }

    public readonly struct VersionSlim { }
}

namespace Mafi.Collections {
    public class Dict<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> { }
}
