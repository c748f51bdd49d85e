using System;


/// <summary>
/// Each member is a distinct power of two so they combine with bitwise OR; Read plus Write is 3.
/// </summary>
[Flags]
internal enum Permissions
{
  None = 0,
  Read = 1,
  Write = 2,
  Execute = 4,
  Delete = 8,
  Admin = 16,
}


internal enum StyleFlags
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
}
