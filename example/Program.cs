// The start: filled in by the example host issue.
System.Console.WriteLine ("example");
