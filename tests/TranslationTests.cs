using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Mafi.Base;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Localization;
using Xunit;

// The game's language is one setting of the process, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OblaRenTests;

public class TranslationTests {
    /// <summary>
    /// ModTranslation loads once per process, so each case loads the mod afresh in a context of its
    /// own, while the game's stand-in stays shared; the mod is created in the given language.
    /// </summary>
    private static (IMod mod, Type translation) LoadModAfresh(string cultureId, string rootDirectoryPath) {
        Assembly mod = new AssemblyLoadContext(cultureId, isCollectible: true)
            .LoadFromAssemblyPath(typeof(OblaRen.OblaRen).Assembly.Location);
        LangInfo previous = LocalizationManager.CurrentLangInfo;
        LocalizationManager.CurrentLangInfo = new LangInfo(cultureId);
        try {
            var instance = (IMod)Activator.CreateInstance(mod.GetType("OblaRen.OblaRen"), new ModManifest(rootDirectoryPath));
            return (instance, mod.GetType("OblaRen.ModTranslation"));
        }
        finally {
            LocalizationManager.CurrentLangInfo = previous;
        }
    }

    [Fact]
    public void ZhCn_GivesTranslatedVehiclesTheirChineseNames() {
        (IMod mod, _) = LoadModAfresh("zh-CN", AppContext.BaseDirectory);
        var db = new ProtosDb();
        GameProtos.Register(db);
        mod.RegisterPrototypes(new ProtoRegistrator(db, disableAllProtoCosts: false));

        Proto.Str Strings(string id) => db.GetOrThrow<ExcavatorProto>(new Proto.ID(id)).Strings;
        Assert.Equal("高级T2挖掘机", Strings("CustomExcavator_T2_BaseStats_600Cap").Name.TranslatedString);
        Assert.Equal("T2尺寸车身（可过桥梁），拥有超大容量!\n铲斗容量: 600\n油箱容量: 150L\n续航: 100分钟",
            Strings("CustomExcavator_T2_BaseStats_600Cap").DescShort.TranslatedString);
        Assert.Equal("Amphibious Natural Gas Excavator",
            Strings("CustomExcavator_T1_Amphibious_NaturalGas_800Capacity").Name.TranslatedString);
    }

    [Fact]
    public void TranslationFile_FallsBackToEnglishFileAndTemplate() {
        string root = Path.Combine(Path.GetTempPath(), "oblaren-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "translations"));
        File.WriteAllText(Path.Combine(root, "translations", "en.json"),
            "{ \"Load {0}\": \"Lade {0}\", \"Bucket {0}\": \"Eimer {0} {1}\", \"Line\\nbreak\": \"Zeile\\n\\\"zwei\\\"\" }");
        try {
            // No fr.json: en.json is read instead.
            (_, Type translation) = LoadModAfresh("fr-FR", root);
            string GetFmt(string template, int arg) =>
                (string)translation.GetMethod("GetFmt").Invoke(null, new object[] { template, new object[] { arg } });

            Assert.Equal("Lade 7", GetFmt("Load {0}", 7));
            // The translation asks for a second argument that is not given.
            Assert.Equal("Bucket 5", GetFmt("Bucket {0}", 5));
            Assert.Equal("Zeile\n\"zwei\"", translation.GetMethod("Get").Invoke(null, new object[] { "Line\nbreak" }));
        }
        finally {
            Directory.Delete(root, recursive: true);
        }
    }
}
