namespace Call911.GameLogic
{
    /// <summary>
    /// The badge ids; the code uses their names as the Steam achievement names.
    /// </summary>
    public enum Achievements
    {
        achiv_field,
        achiv_heart,
        achiv_valor,
        achiv_meritorius,
        achiv_community,
        achiv_lifesaving,
        achiv_driving,
        achiv_tactical,
        achiv_advanced,
        achiv_sacrefice,
        achiv_honor,
        achiv_smile,
        achiv_meds,
        achiv_fires,
        achiv_intern,
        achiv_above,
        achiv_honorary,
        achiv_overtime
    }
}
