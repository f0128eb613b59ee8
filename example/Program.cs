/*
 * Builds a persistance layer through dependency injection, stores three records under string keys,
 * then reads them back by key, lists them all and through a key filter, and removes one. Resolving
 * IApiPersistanceLayer from the provider is the only way the script reaches the store, and every
 * call afterwards goes through that one instance.
 */
using Jalvavik.Api.Persistance;
using Jalvavik.Api.Persistance.Dependency;
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Api.Persistance.MySqlDriver;
using Microsoft.Extensions.DependencyInjection;

// With a connection string as argument the store is kept in MySQL/MariaDB, else in memory.
var services = new ServiceCollection();
if (args.Length > 0)
    services.AddPersistanceLayerSupport(o => o.UseDriver(new ApiPersistanceLayerMySqlDriver(args[0])));
else
    services.AddPersistanceLayerSupport();
var layer = services.BuildServiceProvider().GetRequiredService<IApiPersistanceLayer>();

layer.AddOrUpdate("user:1", new Person("Ada", 36));
layer.AddOrUpdate("user:2", new Person("Alan", 41));
layer.AddOrUpdate("admin:1", new Person("Grace", 45));
Console.WriteLine("Stored user:1, user:2 and admin:1");

if (layer.TryGetValue("user:1", out var entry))
    Console.WriteLine($"user:1 -> {entry.TypedEntry<Person>().Content}");

// Sorting by key keeps the printed order fixed, since the in-memory store gives no defined order.
foreach (var item in layer.On<Person>().GetAllEntries().OrderBy(x => x.Key))
    Console.WriteLine($"all: {item.Key} -> {item.Value.Content}");

// KeyLike "user" matches user:1 and user:2 but not admin:1.
foreach (var item in layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "user" }).GetAllEntries().OrderBy(x => x.Key))
    Console.WriteLine($"KeyLike user: {item.Key} -> {item.Value.Content}");

// Prints True, because user:2 was stored above.
Console.WriteLine($"Remove user:2 -> {layer.Remove("user:2")}");
// After the removal two of the three records remain, so this prints 2.
Console.WriteLine($"Count after remove -> {layer.On<Person>().GetAllValues().Count()}");

/// <summary>
/// Being a record, Person prints its Name and Age in the lines above.
/// </summary>
record Person(string Name, int Age);
