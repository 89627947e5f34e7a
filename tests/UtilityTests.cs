using System.Collections.Generic;
using System.IO;
using System.Xml;
using SystemExtension.Collections.Generic.Queue;
using Xunit;

// Job 37 (utilities) and job 22 (sealed skills): the first commit's own code that runs without the engine.
public class UtilityTests
{
    [Fact]
    public void SerializableRandomResumesItsSequenceFromXml()
    {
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
        Assert.Throws<System.ArgumentOutOfRangeException>(() => random.Next(5, 1));
    }

    [Fact]
    public void QueueTryMethodsGiveDefaultWhenEmpty()
    {
        var queue = new Queue<string>(new[] { "a" });
        Assert.Equal("a", queue.DequeueTry());
        Assert.Null(queue.PeekTry());
        Assert.Null(queue.DequeueTry());
    }

    [Fact]
    public void SealedSkillsAreSealedOnceAndReleased()
    {
        var manager = new SealedSkillManager();
        manager.SetSealedSkill(true, 3);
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
        Assert.Null(EncryptUtil.DecryptToString(new byte[] { 1, 2, 3 }));
    }
}
