namespace Solitaire
{
    /// <summary>
    /// Coins are the main currency; the resources are collected in levels by id (cast from int).
    /// A profile holds one entry per value, 0 to 20.
    /// </summary>
    public enum CurrencyTypes
    {
        Coins = 0,
        Resource1 = 1,
        Resource2 = 2,
        Resource3 = 3,
        Resource4 = 4,
        Resource5 = 5,
        Resource6 = 6,
        Resource7 = 7,
        Resource8 = 8,
        Resource9 = 9,
        Resource10 = 10,
        Resource11 = 11,
        Resource12 = 12,
        Resource13 = 13,
        Resource14 = 14,
        Resource15 = 15,
        Resource16 = 16,
        Resource17 = 17,
        Resource18 = 18,
        Resource19 = 19,
        Resource20 = 20
    }
}
