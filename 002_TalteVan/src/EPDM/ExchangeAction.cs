/*
 * Enumerates exchange actions; the nonzero values are distinct powers of two, so they combine
 * bitwise.
 */
namespace TalteVan.EPDM
{
    enum ExchangeAction
    {
        NoChanges = 0,
        SaveAsGenerateNumber = 1,
        SaveAsName = 2,
        Exchange = 4,
        NoUiid = 8,
        Locked = 16
    }
}
