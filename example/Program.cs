using Multi.Scripting;
using Multi.Scripting.Services;

// An engine whose namespaces are kept in memory.
var engine = new MultiScriptEngine("example", new InMemoryMultiDataProvider());

// A namespace with a value and a function that changes it.
var counter = engine.CreateNamespace("counter");
counter.SetValue("count", 1);
counter.SetFunction("add", "amount", "count += amount; return count * 10;");

// V8 runs the function; the changed value is written back to the namespace.
var result = counter.InvokeFunction("add", 5);
Console.WriteLine($"add(5) returned {result}");
Console.WriteLine($"count is now {counter.GetValue("count")}");
