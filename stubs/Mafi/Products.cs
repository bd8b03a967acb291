// Stand-in for the game's API (its Mafi.* assemblies): products.
using Mafi.Core.Prototypes;

namespace Mafi.Core.Products;

/// <summary>The kind of product a vehicle carries.</summary>
public record struct ProductType(string Name) {
    public bool Matches(ProductType other) => this == other;
}

public abstract class ProductProto : Proto {
    public new record struct ID(string Value) {
        public override string ToString() => Value;

        public static implicit operator Proto.ID(ID id) => new Proto.ID(id.Value);
    }

    protected ProductProto(ID id, Str strings) : base(id, strings) { }
}

public sealed class FluidProductProto : ProductProto {
    public FluidProductProto(ID id, Str strings) : base(id, strings) { }
}

public sealed class CountableProductProto : ProductProto {
    public CountableProductProto(ID id, Str strings) : base(id, strings) { }
}

public sealed class LooseProductProto : ProductProto {
    public static readonly ProductType ProductType = new ProductType("Loose");

    public LooseProductProto(ID id, Str strings) : base(id, strings) { }
}
