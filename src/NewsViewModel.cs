/*
 * Declares a news view model class that has no members.
 */
using MelbeRen.Helpers;
using MelbeRen.Models;
using XLabs.Ioc;

namespace MelbeRen
{
    public class NewsViewModel
    {
    }
}
