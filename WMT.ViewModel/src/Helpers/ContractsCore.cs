// SubtestViewModel and MCViewModel import this namespace; it holds no type of its own yet.
namespace VALRELIO.Contracts.Core
{
}
