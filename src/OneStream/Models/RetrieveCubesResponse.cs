/*
 * Cube list response; the list stays null unless the response fills it.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public class RetrieveCubesResponse
    {
        public List<OneStreamCube> ResultDataTableName { get; set; }
    }
}
