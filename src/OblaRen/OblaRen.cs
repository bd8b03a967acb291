/*
 * Mod entry point. The constructor sets up translations before any prototype is registered.
 * RegisterPrototypes then hands each vehicle data class to the registrator, and Initialize only
 * records whether a save was loaded. The other lifecycle hooks are empty.
 */
using Mafi;
using Mafi.Base.Prototypes.Vehicles;
using Mafi.Collections;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using System;

namespace OblaRen;

public sealed class OblaRen : IMod, IDisposable
{
    /// <summary>
    /// Stays false until Initialize runs.
    /// </summary>
    public bool GameWasLoaded;

    public string Name => "OblaRen";

    public int Version => 1;

    public bool IsUiOnly => false;

    public ModManifest Manifest { get; }

    public ModJsonConfig JsonConfig { get; }

    public Option<IConfig> ModConfig => Option.None;

    /// <summary>
    /// Kept separately from Version, which reports 1 through the IMod property.
    /// </summary>
    public static System.Version ModVersion = new System.Version(1, 0, 0);

    public OblaRen(ModManifest manifest)
    {
        Manifest = manifest;
        // Before any vehicle is registered, so their names follow the game's language.
        ModTranslation.Initialize(manifest.RootDirectoryPath);
        JsonConfig = new ModJsonConfig(this);
    }

    public void RegisterPrototypes(ProtoRegistrator registrator)
    {
        // Every class below goes through the same registrator and so shares its PrototypesDb. The
        // shown classes each add a new vehicle prototype under their own id and attach it to
        // existing depots.
        registrator.RegisterData<T2LookalikeT3Truck>();
        registrator.RegisterData<CustomExcavatorData>();
        registrator.RegisterData<CustomData>();
        registrator.RegisterData<T2000Truck>();
        registrator.RegisterData<T2000Truck3>();
        registrator.RegisterData<T2lr>();
        registrator.RegisterData<T2000TruckHydrogen>();
        registrator.RegisterData<T2000TruckAmphibiousHydrogen>();
        registrator.RegisterData<CustomExcavatorT2NaturalGas>();
        registrator.RegisterData<CustomExcavatorT2Hydrogen>();
        registrator.RegisterData<CustomExcavatorT1Hydrogen>();
        registrator.RegisterData<CustomExcavatorT1AmphibiousDiesel>();
        registrator.RegisterData<CustomExcavatorT1AmphibiousNaturalGas>();
        registrator.RegisterData<CustomExcavatorT1Synfuel>();
        registrator.RegisterData<Prototypes.Vehicles.CustomLargeDieselTruck>();
    }

    public void EarlyInit(DependencyResolver resolver)
    {
    }

    public void MigrateJsonConfig(VersionSlim savedVersion, Dict<string, object> savedValues)
    {
    }

    public void Dispose()
    {
    }

    public void RegisterDependencies(DependencyResolverBuilder depBuilder, ProtosDb protosDb, bool gameWasLoaded)
    {
    }

    /// <summary>
    /// Runs after prototype registration and only keeps the flag it is given.
    /// </summary>
    public void Initialize(DependencyResolver resolver, bool gameWasLoaded)
    {
        GameWasLoaded = gameWasLoaded;
    }
}
