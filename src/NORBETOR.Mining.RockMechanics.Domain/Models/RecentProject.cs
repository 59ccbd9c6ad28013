/*
 * Records a recently opened project path and time. It derives the file name and folder from the
 * path.
 */
using System;
using System.IO;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    [Serializable]
    public class RecentProject
    {
        public string Location { get; set; }

        /// <summary>
        /// If the path methods reject Location with ArgumentException, this returns an empty string
        /// instead of throwing.
        /// </summary>
        public string FileName
        {
            get
            {
                try
                {
                    return Path.GetFileName(Location);
                }
                catch (ArgumentException)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Path length errors are caught here as well, so a rejected path gives an empty string.
        /// </summary>
        public string Folder
        {
            get
            {
                try
                {
                    return Path.GetDirectoryName(Location);
                }
                catch (ArgumentException)
                {
                    return "";
                } 
                catch (PathTooLongException)
                {
                    return "";
                }
            }
        }

        public DateTime LastOpened { get; set; }      
    }
}
