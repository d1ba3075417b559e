/*
 * Runs PerfTest.Main with an iteration count inside a fresh temporary folder while capturing the
 * console, then reads back the XML files it wrote. Documents cuts each file at every XML
 * declaration, so each iteration's document can be deserialized into an Employee and checked.
 * Dispose deletes the folder afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;

// Main writes into the current folder and to the console, so each test runs it in a new temporary
// folder with the console captured; the tests of one class never run at once.
public class PerfTestTests : IDisposable
{
  /// <summary>
  /// xUnit builds a new instance for every test, so each test gets its own random folder, which Run
  /// creates.
  /// </summary>
  string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

  public void Dispose()
  {
    Directory.Delete(dir, true);
  }

  string Run(params string[] args)
  {
    Directory.CreateDirectory(dir);
    string oldDir = Directory.GetCurrentDirectory();
    TextWriter oldOut = Console.Out;
    StringWriter output = new StringWriter();
    // The finally block restores the console and working folder even if Main throws, so later
    // tests are unaffected.
    try {
      Directory.SetCurrentDirectory(dir);
      Console.SetOut(output);
      PerfTest.Main(args);
    }
    finally {
      Console.SetOut(oldOut);
      Directory.SetCurrentDirectory(oldDir);
    }
    return output.ToString();
  }

  // Each file holds one whole document per iteration, one after another.
  string[] Documents(string file)
  {
    string text = File.ReadAllText(Path.Combine(dir, file));
    // Splitting drops the declaration text, so it is added back; for "<?xml a<?xml b" the split
    // gives "", " a", " b", and RemoveEmptyEntries leaves two documents.
    return text.Split("<?xml", StringSplitOptions.RemoveEmptyEntries).Select(d => "<?xml" + d).ToArray();
  }

  static void AssertEmployee(string doc)
  {
    Employee emp = (Employee)new XmlSerializer(typeof(Employee)).Deserialize(new StringReader(doc));
    Assert.Equal(1, emp.ID);
    Assert.Equal("Alex", emp.FirstName);
    Assert.Equal("Sampleton", emp.LastName);
  }

  [Fact]
  public void SerializerRunWritesOneDocumentPerIteration()
  {
    Assert.Contains("XML Serializing...", Run("3"));
    string[] docs = Documents("data_ser.xml");
    Assert.Equal(3, docs.Length);
    foreach (string doc in docs)
      AssertEmployee(doc);
  }

  [Fact]
  public void CustomRunWritesTheSameDocumentsWithNamespaces()
  {
    Assert.Contains("Custom XML Serialization...", Run("3"));
    string[] docs = Documents("data_user.xml");
    Assert.Equal(3, docs.Length);
    foreach (string doc in docs) {
      AssertEmployee(doc);
      Assert.Contains("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", doc);
      Assert.Contains("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", doc);
    }
  }

  [Fact]
  public void MissingArgumentMeansOneIteration()
  {
    // With no argument, each output file should hold exactly one document.
    Run();
    Assert.Single(Documents("data_ser.xml"));
    Assert.Single(Documents("data_user.xml"));
  }

  [Fact]
  public void AverageKeepsFractionsOfAMillisecond()
  {
    // There should be two matches, one per serializer, each capturing the text between "about "
    // and " ms".
    MatchCollection averages = Regex.Matches(Run("2000"), "Average writing took about (.+) ms");
    Assert.Equal(2, averages.Count);
    foreach (Match m in averages)
      Assert.True(double.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture) > 0, m.Value);
  }
}
