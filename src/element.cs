/// <summary>
/// The four element kinds. A matcher pairs only with a falling element of its own kind.
/// </summary>
public enum element { red, green, blue, yellow }
