/*
 * Holds one shared path: the user's ApplicationData folder joined with a fixed product subfolder.
 */
using System;
using System.IO;

namespace Services.Contracts
{
    public sealed class Constants
    {
        public static readonly string AppDataApplicationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoLin\\GalveRia Professional");
    }
}
