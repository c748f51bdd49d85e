/// <summary>
/// A four-member enum whose members are numbered 0 to 3 in listed order.
/// </summary>
internal enum RecordKind
{
Value0,
Value1,
Value2,
Value3,
}
