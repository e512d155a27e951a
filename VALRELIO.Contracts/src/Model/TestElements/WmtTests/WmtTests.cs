// The response log files import this namespace; it holds no type of its own yet.
namespace VALRELIO.Contracts.Model.TestElements.WmtTests
{
}
