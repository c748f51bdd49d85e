/*
 * Maps an information-type byte to a label: 0 gives the Russian word for comment, and 1 to 4 give
 * BC1 to BC4. Any other byte returns the empty string. With no access modifier, the class is
 * internal.
 */
namespace ZenmeTia.Helpers
{
    class TypeInformation
    {
        public string TypeInfo(byte data)
        {
            string Info = string.Empty;
            switch (data)
            {
                case 0:
                    {
                        Info = "Комментарий";
                        break;
                    }
                case 1:
                    {
                        Info = "BC1";
                        break;
                    }
                case 2:
                    {
                        Info = "BC2";
                        break;
                    }
                case 3:
                    {
                        Info = "BC3";
                        break;
                    }
                case 4:
                    {
                        Info = "BC4";
                        break;
                    }
            }

            return Info;
        }
    }
}
