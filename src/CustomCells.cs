using Xamarin.Forms;
using  MelbeRen;
using MelbeRen.Models;

namespace MelbeRen
{
}
