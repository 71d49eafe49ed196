/*
 * Defines an exception whose message is taken from a fixed text table by error kind, optionally
 * followed by a colon and detail text.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace Agora.ViewModel
{
    public class CExceptionViewModel : Exception
    {
        /// <summary>
        /// Each value's number is its index into Description, so a new kind needs its text added at
        /// the same position.
        /// </summary>
        public enum Type
        {
            ProjectNotExisting                            = 0
            , ProjectNotSaved                             = 1
            , ProjectCannotLoad                           = 2
            , ProjectCannotSave                           = 3
            , ProjectSubDirectoryNotInProjectDirectory    = 4
            , ProjectCurrentImageNotExisting              = 5
            , ScenarioNotExisting                         = 6
            , ScenarioNotSaved                            = 7
            , ScenarioCannotLoad                          = 8
            , ScenarioCannotSave                          = 9
            , ScenarioDimensionsNotSet                    = 10
        }
        /// <summary>
        /// Order must match Type: entry 4, for example, is the text for
        /// ProjectSubDirectoryNotInProjectDirectory.
        /// </summary>
        public static string[] Description = 
        { "Project not existing"
         , "Project not saved"
         , "Cannot load project"
         , "Cannot save project"
         , "Cannot set subdirectory : not in project's directory"
         , "Cannot set current image"
         , "Scenario not existing"
         , "Scenario not saved"
         , "Cannot load scenario"
         , "Cannot save scenario"
         , "Dimensions not set"
        };

        public CExceptionViewModel(Type t)
            : base(Description[(int)(t)])
        {
        }
        /// <summary>
        /// Builds the message as the table text, then ": ", then m; ScenarioCannotLoad with "x"
        /// reads "Cannot load scenario: x".
        /// </summary>
        public CExceptionViewModel(Type t, string m)
            : base(Description[(int)(t)] + ": " + m)
        {
        }

    }
}
