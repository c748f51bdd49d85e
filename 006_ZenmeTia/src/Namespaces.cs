// Namespaces that the driver's files import; they hold no types of their own.
namespace ZenmeTia.Factories
{
}

namespace ZenmeTia.Domain.Request
{
}

namespace ZenmeTia.Domain.Response
{
}
