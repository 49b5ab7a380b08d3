/*
 * Declares an empty grid-based user control with no members of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace WPFClasses
{
    public class WPF_PutFile : WPF_UserControlGrid
    {
    }
}
