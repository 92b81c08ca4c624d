/// <summary>
/// Gives a gem's value from its item id and type.
/// </summary>
public interface IGemValueCalculator
{
    int GetValue(string id, GemType gemType);
}
