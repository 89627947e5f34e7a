/*
 * Tests small helpers directly, and in the second class tests extensions on engine objects after
 * EngineLoop.Init sets up a temp folder. Each check fixes an input, runs the helper and compares a
 * worked result. The assembly attribute makes every test in the assembly run one at a time,
 * because the engine is one shared static world.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SystemExtension.Collections.Generic.Queue;
using Xunit;

// The engine stand-in is one static world: tests that use it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Utilities and sealed skills: the first commit's own code that runs without the engine.
public class UtilityTests
{
    [Fact]
    public void SerializableRandomResumesItsSequenceFromXml()
    {
        // After one draw the state is saved. A copy seeded 7 that reads it gives the same next
        // draw, so the XML restores the running state and not only the seed.
        var random = new SerializableRandom(42);
        random.Next();
        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text))
        {
            writer.WriteStartElement("r");
            random.WriteXml(writer);
            writer.WriteEndElement();
        }
        var copy = new SerializableRandom(7);
        using (var reader = XmlReader.Create(new StringReader(text.ToString())))
        {
            reader.MoveToContent();
            copy.ReadXml(reader);
        }
        Assert.Equal(random.Next(1000), copy.Next(1000));
        // A minimum of 5 above a maximum of 1 is out of range.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => random.Next(5, 1));
    }

    [Fact]
    public void QueueTryMethodsGiveDefaultWhenEmpty()
    {
        var queue = new Queue<string>(new[] { "a" });
        Assert.Equal("a", queue.DequeueTry());
        // Once the only item is taken, both Try reads give null instead of throwing.
        Assert.Null(queue.PeekTry());
        Assert.Null(queue.DequeueTry());
    }

    [Fact]
    public void SealedSkillsAreSealedOnceAndReleased()
    {
        var manager = new SealedSkillManager();
        manager.SetSealedSkill(true, 3);
        // Sealing twice and releasing once leaves the skill released, so seals are not counted.
        manager.SetSealedSkill(true, 3);
        Assert.True(manager.IsSealdSkill(3));
        manager.SetSealedSkill(false, 3);
        Assert.False(manager.IsSealdSkill(3));
    }

    [Fact]
    public void EncryptedTextDecryptsBackAndTamperedBytesGiveNull()
    {
        byte[] bytes = EncryptUtil.Encrypt("save data").ToArray();
        Assert.Equal("save data", EncryptUtil.DecryptToString(bytes));
        // Three arbitrary bytes decrypt to null rather than throwing.
        Assert.Null(EncryptUtil.DecryptToString(new byte[] { 1, 2, 3 }));
    }
}

// Utilities through the engine stand-in: extensions that work on the game's objects.
public class ExtensionTests
{
    [Fact]
    public void ShuffleKeepsEveryElementAndLeavesTheSourceAlone()
    {
        int[] source = { 1, 2, 3, 4, 5, 6 };
        // The shuffled copy comes back through the out parameter, and the source keeps its order.
        SystemExtension.Array.ArrayExtension.Shuffle(out int[] shuffled, source);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, source);
        Assert.Equal(source, shuffled.OrderBy(x => x));
        var list = new List<int>(source);
        SystemExtension.Collections.Generic.List.Extension.Shuffle(list);
        // 1 + 2 + … + 6 = 21, and the evens 2, 4 and 6 count 3, whatever order the shuffle left.
        Assert.Equal(21, SystemExtension.Collections.Generic.List.Extension.SumIf(list, x => x));
        Assert.Equal(3, SystemExtension.Collections.Generic.List.Extension.CountIf(list, x => x % 2 == 0));
    }

    [Fact]
    public void LayerAndLocalPositionReachTheWholeHierarchy()
    {
        UnityEngine.EngineLoop.Init(Path.Combine(Path.GetTempPath(), "game-tests-ext"), null);
        var root = new UnityEngine.GameObject("root");
        var child = new UnityEngine.GameObject("child");
        child.transform.SetParent(root.transform);
        child.SetActive(false);
        // The child is inactive, yet the layer still reaches it.
        root.SetLayerIncludeChild(5);
        Assert.Equal(5, child.layer);
        child.transform.localPosition = new UnityEngine.Vector3(1, 2, 3);
        child.transform.SetLocalPosX(7);
        child.transform.AddLocalPosY(1);
        // (1, 2, 3) becomes (7, 2, 3) by setting x, then (7, 3, 3) by adding 1 to y.
        Assert.Equal(new UnityEngine.Vector3(7, 3, 3), child.transform.localPosition);
    }

    [Fact]
    public void EaseCurvesRunFromZeroToOne()
    {
        Assert.Equal(0f, EaseCurve.ExpOut(0f), 3);
        // At t = 1 only a lower bound is checked, not an exact 1.
        Assert.True(EaseCurve.ExpOut(1f) > 0.99f);
        Assert.Equal(0.5f, EaseCurve.ExpInOut(0.5f), 3);
    }
}
