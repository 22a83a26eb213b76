/// <summary>
/// Result grade for a concept, with explicit values from 0 (not played) to 3.
/// </summary>
[System.Serializable]
public enum ConceptTypes
{
    CONCEPT_NOT_PLAYED = 0,
    CONCEPT_RED = 1,
    CONCEPT_YELLOW = 2,
    CONCEPT_GREEN = 3,
}
