using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

public class Employee {
  public int ID;
  public string FirstName;
  public string LastName;

  /// <summary>
  /// XmlSerializer needs a public parameterless constructor and serializes only public members, so
  /// these fields must stay public.
  /// </summary>
  public Employee() {}
}

public class PerfTest
{
  public static void Main(string[] args)
  {
    int iterations=1;
    try {
      // If the argument is missing, not numeric or too large, the exception is swallowed and
      // iterations stays 1.
      iterations = Convert.ToInt32(args[0]);
    }
    catch { }

    Console.WriteLine("XML Serializing...\r\n.....");
    RunTheSerializer(iterations);
    Console.WriteLine();


    Console.WriteLine("Custom XML Serialization...\r\n.....");
    RunUserCodeToWrite(iterations);

  }

  public static void RunTheSerializer(int iterations)
  {
    Employee emp = InitObject();

    // Create output file
    StreamWriter stmOut = new StreamWriter("data_ser.xml");

    // get the time before we do anything
    DateTime start = DateTime.Now;

    // create the serializer
    XmlSerializer ser = new XmlSerializer(typeof(Employee));

    // time after creating the serializer
    DateTime endCtor = DateTime.Now;

    // write employee to the stream
    int i;
    // Each call appends a complete document, so the file ends up holding one document per
    // iteration.
    for (i=0; i < iterations; i++)
	    ser.Serialize(stmOut, emp);

    // get time after the serialization operation
    DateTime end = DateTime.Now;

    // close the file
    stmOut.Close();

    ShowResults(end, endCtor, start, iterations);
  }


  public static void RunUserCodeToWrite(int iterations)
  {

    Employee emp = InitObject();

      // Create output file
    XmlTextWriter w = new XmlTextWriter("data_user.xml", Encoding.UTF8);
    w.Formatting = Formatting.Indented;

    // get the time before we do anything
    DateTime start = DateTime.Now;

    // no time to create the serializer, so end points are the same...
    DateTime endCtor = DateTime.Now;

    // endCtor is taken right after start, so the reported setup time is near zero and the average
    // covers the whole run.
    int i;
    for (i=0; i < iterations; i++) {
      // write employee to the stream
      w.WriteStartDocument();
      w.WriteStartElement("Employee");
      // These declare the same xsd and xsi namespaces that XmlSerializer writes, so both output
      // files compare like for like.
      w.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
      w.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
      w.WriteElementString("ID", emp.ID.ToString());
      w.WriteElementString("FirstName", emp.FirstName);
      w.WriteElementString("LastName", emp.LastName);
      w.WriteEndDocument();
    }

    // get time after the serialization operation
    DateTime end = DateTime.Now;

    // close the file
    w.Close();

    ShowResults(end, endCtor, start, iterations);
  }

  static Employee InitObject() {
    Employee emp = new Employee();
    emp.ID = 1;
    emp.FirstName = "Alex";
    emp.LastName = "Sampleton";
    return emp;
  }

  static void ShowResults(DateTime end, DateTime endCtor, DateTime start, int iterations) {
    
    // compute the total time
    TimeSpan total = end - start;
    Console.WriteLine("Serializing took about " + (long)total.TotalMilliseconds + " ms");
      
    // compute the XmlSerializer construction time
    TimeSpan ctorTotal = endCtor - start;
    Console.WriteLine("Creating the temp Assembly took about " + (long)ctorTotal.TotalMilliseconds + " ms");

    // compute the actual write time
    TimeSpan writeTime = end - endCtor;
    Console.WriteLine("Average writing took about " + (writeTime.TotalMilliseconds / iterations)+ " ms");

  }
}
