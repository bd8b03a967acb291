// Stand-in for the game's API (its Mafi.* assemblies): prototypes and their database.
using System;
using System.Collections.Generic;
using System.Linq;
using Mafi.Localization;

namespace Mafi.Core.Prototypes {
    public abstract class Proto {
        /// <summary>Equal by its string, which ToString gives.</summary>
        public record struct ID(string Value) {
            public override string ToString() => Value;
        }

        /// <summary>A proto's name and description.</summary>
        public readonly struct Str {
            public readonly LocStr Name;
            public readonly LocStr DescShort;

            public Str(LocStr name, LocStr descShort) {
                Name = name;
                DescShort = descShort;
            }
        }

        public ID Id { get; }

        public Str Strings { get; }

        protected Proto(ID id, Str strings) {
            Id = id;
            Strings = strings;
        }

        public static Str CreateStrFromLocalized(ID id, LocStr name, LocStr descShort) => new Str(name, descShort);
    }

    public sealed class ProtosDb {
        private readonly Dictionary<Proto.ID, Proto> m_protos = new();

        /// <summary>Adds the proto; a second one under the same id throws unless it overrides.</summary>
        public void Add<T>(T proto, bool overrideExistingProto = false) where T : Proto {
            if (!overrideExistingProto && m_protos.ContainsKey(proto.Id)) {
                throw new InvalidOperationException($"A proto with id '{proto.Id}' is already registered.");
            }
            m_protos[proto.Id] = proto;
        }

        public T GetOrThrow<T>(Proto.ID id) where T : Proto {
            if (m_protos.TryGetValue(id, out Proto proto) && proto is T typed) {
                return typed;
            }
            throw new InvalidOperationException($"No proto of type {typeof(T).Name} with id '{id}'.");
        }

        /// <summary>For the host: every proto of the type, in the order they were added.</summary>
        public IEnumerable<T> All<T>() where T : Proto => m_protos.Values.OfType<T>();
    }
}

namespace Mafi.Core.Mods {
    using Mafi.Core.Entities.Dynamic;
    using Mafi.Core.Prototypes;

    public interface IConfig { }

    public interface IModData {
        void RegisterData(ProtoRegistrator registrator);
    }

    public interface IMod {
        string Name { get; }

        void RegisterPrototypes(ProtoRegistrator registrator);

        void Initialize(DependencyResolver resolver, bool gameWasLoaded);
    }

    /// <summary>Built by the host from the mod's folder.</summary>
    public sealed class ModManifest {
        public string RootDirectoryPath { get; }

        public ModManifest(string rootDirectoryPath) {
            RootDirectoryPath = rootDirectoryPath;
        }
    }

    public sealed class ModJsonConfig {
        public IMod Mod { get; }

        public ModJsonConfig(IMod mod) {
            Mod = mod;
        }
    }

    public sealed class ProtoRegistrator {
        public ProtosDb PrototypesDb { get; }

        public bool DisableAllProtoCosts { get; }

        public TruckProtoBuilder TruckProtoBuilder { get; }

        public ProtoRegistrator(ProtosDb prototypesDb, bool disableAllProtoCosts) {
            PrototypesDb = prototypesDb;
            DisableAllProtoCosts = disableAllProtoCosts;
            TruckProtoBuilder = new TruckProtoBuilder(this);
        }

        public void RegisterData<T>() where T : IModData, new() {
            new T().RegisterData(this);
        }
    }
}

namespace Mafi.Core {
    using Mafi.Core.Mods;

    /// <summary>A cost template of the game, known here by its name only.</summary>
    public sealed class EntityCostsTpl {
        public string Name { get; }

        public EntityCostsTpl(string name) {
            Name = name;
        }

        /// <summary>
        /// The registrator is ignored, so DisableAllProtoCosts has no effect here. The result also
        /// carries only the template's name, whereas the game maps a template to actual costs.
        /// </summary>
        public EntityCosts MapToEntityCosts(ProtoRegistrator registrator) => new EntityCosts(Name);
    }

    public sealed class EntityCosts {
        public string Name { get; }

        public EntityCosts(string name) {
            Name = name;
        }
    }
}
