namespace Solitaire
{
    /// <summary>
    /// Coins are the main currency; the resources are collected in levels by id (cast from int).
    /// A profile holds one entry per value, 0 to 20.
    /// </summary>
    public enum CurrencyTypes
    {
        Coins = 0,
        Resource1,
        Resource2,
        Resource3,
        Resource4,
        Resource5,
        Resource6,
        Resource7,
        Resource8,
        Resource9,
        Resource10,
        Resource11,
        Resource12,
        Resource13,
        Resource14,
        Resource15,
        Resource16,
        Resource17,
        Resource18,
        Resource19,
        Resource20
    }
}
