/*
 * Status severity levels, rising from Neutral at 0 to Error at 3.
 */
namespace Soltarix.App.Infrastructure;

public enum StatusLevel
{
    Neutral = 0,
    Success = 1,
    Warning = 2,
    Error = 3,
}
