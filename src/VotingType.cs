/// <summary>
/// What a rate button asks for: a store rating or a Google+ "+1".
/// </summary>
public enum VotingType
{
    RateUs,
    GooglePlus
}
