/*
 * Runs one fixed pipeline on a CViewModel for the image images/forms01.png next to the executable.
 * It creates the labels "CC" and "SQUARE", finds CC items under "DOCUMENT", and classifies those
 * CCs by size into SQUARE. It then writes a debug image of the SQUARE items, saves the scenario
 * and the project, and reopens the saved project.
 */
namespace TestClassifyBySize {
    class Program {
        static void Main(string[] args) {
            // Passing false makes ConsoleTraceListener write trace output to standard output
            // instead of standard error.
            System.Diagnostics.Trace.Listeners.Clear();
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.ConsoleTraceListener(false));

            Agora.ViewModel.CViewModel current = new Agora.ViewModel.CViewModel();
            // All paths are resolved from the executable's directory, so the images folder must
            // sit beside the binary.
            current.ProjectSetProjectDirectory(System.AppDomain.CurrentDomain.BaseDirectory);
            current.ProjectSetImagesSubDirectory(
                System.IO.Path.Combine
                (
                    System.AppDomain.CurrentDomain.BaseDirectory,
                    "images"
                )
            );
            current.ProjectSelectCurrentImage
            (
                System.IO.Path.Combine
                (
                    System.IO.Path.Combine
                    (
                        System.AppDomain.CurrentDomain.BaseDirectory,
                        "images"
                    ),
                    "forms01.png"
                )            
            );
            // L0 create labels
            {
                // The label names created here are the same strings the later operators refer to.
                current.MiscOperatorCreateLabel.EOCTypeName = "CC";
                current.MiscCreateLabel();

                current.MiscOperatorCreateLabel.EOCTypeName = "SQUARE";
                current.MiscCreateLabel();
            }

            // L1 find CCs in root document
            {
                current.L1OperatorFindCC.EOCTypeParent = "DOCUMENT";
                current.L1OperatorFindCC.EOCTypeNewCC = "CC";
                current.L1FindCC();
            }

            // L2 classify CCs by size
            {
                current.L2OperatorClassifyByFeatures.EOCTypeParent = "DOCUMENT";
                current.L2OperatorClassifyByFeatures.EOCTypeChild = "CC";
                current.L2OperatorClassifyByFeatures.EOCTypeNewEOC = "SQUARE";
                {
                    current.L2OperatorClassifyByFeatures.ChildFeatures = new Agora.Model.ImageAnalysis.CFeatures(
                        new double[]{ 0, 0, 0, 0, 0 },
                        new double[]{ 10, 10, 0, 0, 0 }
                    );
                    current.L2OperatorClassifyByFeatures.Coefficients = new double[1][]{
                        new double[]{ 1, 1, 0, 0, 0 }
                    };
                    // The comparator is sized by AnalysisGetDimensions().Length. Entries 0 and 1
                    // are configured below, so that length must be at least 2 or the indexing
                    // throws.
                    current.L2OperatorClassifyByFeatures.Comparator = new Agora.Model.OperatorLevel0.Pairing.CFeaturesComparator(current.AnalysisGetDimensions().Length);
                    // Both pairs of comparators 0 and 1 get a MaxDistance of 2.
                    current.L2OperatorClassifyByFeatures.Comparator.Comparators[0].a0a1.MaxDistance = 2;
                    current.L2OperatorClassifyByFeatures.Comparator.Comparators[0].b0b1.MaxDistance = 2;
                    current.L2OperatorClassifyByFeatures.Comparator.Comparators[1].a0a1.MaxDistance = 2;
                    current.L2OperatorClassifyByFeatures.Comparator.Comparators[1].b0b1.MaxDistance = 2;
                    current.L2OperatorClassifyByFeatures.Type = Agora.Model.OperatorLevel2.CClassifyByFeatures.ClassificationType.ClassifyBySize;
                }
                current.L2ClassifyByFeatures();
            }
            // proof of concept
            {
                // The debug image is limited to items of the SQUARE type.
                current.AnalysisGenerateDebugImage("debug01.png", new System.Collections.Generic.List<string>(new string[]{ "SQUARE" }));
            }

            current.ProjectScenarioSave("scen01.xml");

            current.ProjectSave("proj01.xml");
            // Reopening the file just written round-trips the saved project.
            current.ProjectOpen("proj01.xml");
        }
    }
}
