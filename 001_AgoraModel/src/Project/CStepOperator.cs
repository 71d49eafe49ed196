/*
 * Defines the base of an analysis step: Apply runs it on a CImageAnalysis and returns a success
 * flag, and Clone yields a copy. The XmlInclude attributes name the concrete step types so that
 * XmlSerializer can write and read them through a member typed as CStepOperator; a step type
 * missing from this list cannot be serialized that way.
 */
using Agora.Model.ImageAnalysis;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Agora.Model.Project
{
	/// <summary>
	/// Un opérateur d'analyse d'image.
	/// </summary>
	[XmlInclude(typeof(Agora.Model.OperatorLevel1.CSetFeatures))]
	[XmlInclude(typeof(Agora.Model.OperatorMisc.CCreateLabel))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel2.CClassifyByFeatures))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel1.CInsert))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel2.CFusion))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel2.CIntersect))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel3.CEuclidianFeatures))]
	[XmlInclude(typeof(Agora.Model.OperatorMisc.CDeleteLabel))]
	[XmlInclude(typeof(Agora.Model.OperatorMisc.CExportResults))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel1.CDelete))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel3.CEuclidianSpacing))]
	[XmlInclude(typeof(Agora.Model.OperatorLevel1.CFindCC))]
	public abstract class CStepOperator
	{
		public abstract bool Apply(CImageAnalysis analysis);
		public abstract CStepOperator Clone();
	}
}
