/*
 * Builds elements of a new type from child elements by passing them through a chain of
 * CClassifyByFeatures runs inside a parent type. Apply creates three temporary labels with random
 * suffixes. It classifies children by position into the first label, that result by size into the
 * second, then into the form label, and finally into the requested new type, whose result becomes
 * the return value. It then deletes the temporary-label elements under the new and parent types
 * and removes the labels. Clone rebuilds an instance through the full constructor.
 */
using System;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel2;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorMisc;

namespace Agora.Model.OperatorLevel3
{
	public class CEuclidianFeatures : Model.Project.CStepOperator
	{
		/// <summary>
		/// Chooses which bounds Apply puts on the X and Y comparators in the size phase; the
		/// parameterless constructor picks Exact.
		/// </summary>
		public enum SizeClassificationType
		{
			Maximum,
			Minimum,
			Exact
		}
		/// <summary>
		/// Type names Apply works with: the parent scopes every classification and deletion, the
		/// child feeds the position phase, and the new type receives the last phase.
		/// </summary>
		private string c_eocTypeParent;
		private string c_eocTypeChild;
		private string c_eocTypeNewEOC;
		/// <summary>
		/// Read only by Apply, where each picks the configured or the empty branch of its phase.
		/// </summary>
		private bool c_useForm;
		private bool c_usePosi;
		private bool c_useSize;
		/// <summary>
		/// Position window for phase 1: the min values go into the a bounds and the max values into
		/// the b bounds of the X and Y dimensions.
		/// </summary>
		private Double c_positionXMin;
		private Double c_positionXMax;
		private Double c_positionYMin;
		private Double c_positionYMax;
		/// <summary>
		/// Size settings for phase 2: SizeX and SizeY become the b bounds with a fixed at zero, and
		/// each tolerance is halved into an unsigned limit only when SizeType is Exact.
		/// </summary>
		private SizeClassificationType c_sizeType;
		private Double c_sizeX;
		private Double c_sizeXTolerance;
		private Double c_sizeY;
		private Double c_sizeYTolerance;
		private Double c_formXMin;
		private Double c_formXMax;
		private Double c_formYMin;
		private Double c_formYMax;
		private bool c_replace;

		public string EOCTypeParent
		{
			get
			{
				return c_eocTypeParent;
			}
			set
			{
				c_eocTypeParent = value;
			}
		}
		public string EOCTypeChild
		{
			get
			{
				return c_eocTypeChild;
			}
			set
			{
				c_eocTypeChild = value;
			}
		}
		public string EOCTypeNewEOC
		{
			get
			{
				return c_eocTypeNewEOC;
			}
			set
			{
				c_eocTypeNewEOC = value;
			}
		}
		public bool UseForm
		{
			get
			{
				return c_useForm;
			}
			set
			{
				this.c_useForm = value;
			}
		}
		public bool UsePosition
		{
			get
			{
				return c_usePosi;
			}
			set
			{
				c_usePosi = value;
			}
		}
		public bool UseSize
		{
			get
			{
				return c_useSize;
			}
			set
			{
				c_useSize = value;
			}
		}
		public double PositionXMin
		{
			get
			{
				return c_positionXMin;
			}
			set
			{
				c_positionXMin = value;
			}
		}
		public double PositionXMax
		{
			get
			{
				return c_positionXMax;
			}
			set
			{
				c_positionXMax = value;
			}
		}
		public double PositionYMin
		{
			get
			{
				return c_positionYMin;
			}
			set
			{
				c_positionYMin = value;
			}
		}
		public double PositionYMax
		{
			get
			{
				return c_positionYMax;
			}
			set
			{
				c_positionYMax = value;
			}
		}
		public SizeClassificationType SizeType
		{
			get
			{
				return c_sizeType;
			}
			set
			{
				c_sizeType = value;
			}
		}
		public double SizeX
		{
			get
			{
				return c_sizeX;
			}
			set
			{
				c_sizeX = value;
			}
		}
		public double SizeXTolerance
		{
			get
			{
				return c_sizeXTolerance;
			}
			set
			{
				c_sizeXTolerance = value;
			}
		}
		public double SizeY
		{
			get
			{
				return c_sizeY;
			}
			set
			{
				c_sizeY = value;
			}
		}
		public double SizeYTolerance
		{
			get
			{
				return c_sizeYTolerance;
			}
			set
			{
				c_sizeYTolerance = value;
			}
		}
		public double FormXMin
		{
			get
			{
				return c_formXMin;
			}
			set
			{
				c_formXMin = value;
			}
		}

		public double FormXMax
		{
			get
			{
				return c_formXMax;
			}
			set
			{
				c_formXMax = value;
			}
		}
		public double FormYMin
		{
			get
			{
				return c_formYMin;
			}
			set
			{
				c_formYMin = value;
			}
		}
		public double FormYMax
		{
			get
			{
				return c_formYMax;
			}
			set
			{
				c_formYMax = value;
			}
		}
		public bool Replace
		{
			get
			{
				return c_replace;
			}
			set
			{
				c_replace = value;
			}
		}
		/// <summary>
		/// Leaves the type names null, all switches off, every bound and tolerance zero and
		/// SizeType Exact; XmlSerializer needs this parameterless constructor to rebuild the step
		/// before it fills in the properties.
		/// </summary>
		public CEuclidianFeatures()
		{
			EOCTypeChild = null;
			EOCTypeNewEOC = null;
			EOCTypeParent = null;
			UseForm = false;
			UsePosition = false;
			UseSize = false;
			FormXMin = 0.0;
			FormXMax = 0.0;
			FormYMin = 0.0;
			FormYMax = 0.0;
			PositionXMin = 0.0;
			PositionXMax = 0.0;
			PositionYMin = 0.0;
			PositionYMax = 0.0;
			SizeType = SizeClassificationType.Exact;
			SizeX = 0.0;
			SizeXTolerance = 0.0;
			SizeY = 0.0;
			SizeYTolerance = 0.0;
			Replace = false;
		}
		public CEuclidianFeatures(string eocTypeParent, string eocTypeChild, string eocTypeNewEOC
			, bool useForm, bool usePosi, bool useSize
			, Double formxmin, Double formxmax, Double formymin, Double formymax
			, Double posixmin, Double posixmax, Double posiymin, Double posiymax
			, SizeClassificationType sizetype, Double sizex, Double sizextol, Double sizey, Double sizeytol
			, bool replace)
		{
			// String.Copy throws ArgumentNullException on a null argument, so all three type names
			// must be non-null for this constructor and for Clone, which calls it.
			EOCTypeParent = String.Copy(eocTypeParent);
			EOCTypeChild = String.Copy(eocTypeChild);
			EOCTypeNewEOC = String.Copy(eocTypeNewEOC);
			UseForm = useForm;
			UsePosition = usePosi;
			UseSize = useSize;

			FormXMin = formxmin;
			FormXMax = formxmax;
			FormYMin = formymin;
			FormYMax = formymax;
			PositionXMin = posixmin;
			PositionXMax = posixmax;
			PositionYMin = posiymin;
			PositionYMax = posiymax;
			SizeType = sizetype;
			SizeX = sizex;
			SizeXTolerance = sizextol;
			SizeY = sizey;
			SizeYTolerance = sizeytol;
			Replace = replace;
		}
		/// <summary>
		/// Carries every setting, including the form bounds and Replace, into a new instance
		/// through the full constructor, which also gives the copy its own string instances.
		/// </summary>
		public override Agora.Model.Project.CStepOperator Clone()
		{
			return new CEuclidianFeatures(EOCTypeParent, EOCTypeChild, EOCTypeNewEOC
			, UseForm, UsePosition, UseSize, 
			FormXMin, FormXMax, FormYMin, FormYMax, 
			PositionXMin, PositionXMax, PositionYMin, PositionYMax, 
			SizeType,SizeX, SizeXTolerance, SizeY, SizeYTolerance,
			Replace);
		}
		/// <summary>
		/// Runs seven traced phases in a fixed order; each classification reads the label the one
		/// before it filled, and the labels are deleted only after their elements have been removed
		/// under the new and parent types.
		/// </summary>
		public override bool Apply(CImageAnalysis analysis)
		{

			// The trace category is the name of the type taken from the current stack frame's
			// method, here Apply in this class.
			System.Diagnostics.Trace.WriteLine("Euclidian features...",new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);

			int dimensions = analysis.GetDimensions().Length;
			
			//Check for Euclidian Dimensions

			int dimension_x = 0;
			// X and Y fall back to dimensions 0 and 1 when the analysis declares no EUCLIDIAN_X or
			// EUCLIDIAN_Y; if several dimensions share one of these types, the last one wins.
			int dimension_y = 1;
			double[][] projection = CPairingEvaluator.CreateStandardProjection(dimensions);
			for(int k = 0; k<dimensions;k++)
			{
				if(analysis.GetDimensions()[k] == CDimensionType.EUCLIDIAN_X)
				{
					dimension_x = k;
				}
				else if(analysis.GetDimensions()[k] == CDimensionType.EUCLIDIAN_Y)
				{
					dimension_y = k;
				}
				else
				{
					// Only row 0 of the projection changes, getting a zero at each non-Euclidean
					// dimension: with dimensions X, Y and a third kind, dimension_x is 0,
					// dimension_y is 1 and projection[0][2] becomes 0.0.
					projection[0][k] = 0.0;
				}
			}


			// Reassigned for each phase; earlier instances are dropped after their Apply.
			CClassifyByFeatures op;
			/*
			 * Créer les opérateurs spcifique : classification, insertion, suppression.
			 */
			bool result_success = false;
			System.Diagnostics.Trace.WriteLine("Phase 0 : Temporary labels creations...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			// Each temporary name takes the first four characters of a new Guid string, which are
			// hex digits, so the labels differ between runs; ToUpper below only changes those hex
			// letters.
			string formLabel = "LABELFORM" +"_"+Guid.NewGuid().ToString().Substring(0, 4);
			string positionLabel = "LABELPOSI"+ "_"+Guid.NewGuid().ToString().Substring(0, 4);
			string sizeLabel = "LABELSIZE" + "_"+Guid.NewGuid().ToString().Substring(0, 4);
			sizeLabel = sizeLabel.ToUpper();
			positionLabel = positionLabel.ToUpper();
			formLabel = formLabel.ToUpper();

			// One CCreateLabel is reused for the three labels by resetting EOCType and EOCTypeName
			// before each Apply; the labels must exist before any classification writes into them.
			CCreateLabel createLabel = new CCreateLabel();
			createLabel.EOCType = CEOCType.EOCNoType;
			createLabel.EOCTypeName = formLabel;
			createLabel.Apply(analysis);
			createLabel.EOCType = CEOCType.EOCNoType;
			createLabel.EOCTypeName = positionLabel;
			createLabel.Apply(analysis);
			createLabel.EOCType = CEOCType.EOCNoType;
			createLabel.EOCTypeName = sizeLabel;
			createLabel.Apply(analysis);
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 0 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			//
			// Classification par position
			//
			System.Diagnostics.Trace.WriteLine("Phase 1 : Classification by Position...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			//Tolerate the modifications of the element.
			// Each phase works on the output label of the one before it (child, then the position,
			// size and form labels). A disabled phase still runs with empty features, so the chain
			// stays connected.
			if(UsePosition)
			{
				// For X and Y, a holds the minimum and b the maximum of the window; other
				// dimensions keep what CFeatures sets for them.
				CFeatures p_position = new CFeatures(dimensions);
				CFeaturesComparator c_position = new CFeaturesComparator(dimensions);
				p_position.a[dimension_x] = PositionXMin;
				p_position.b[dimension_x] = PositionXMax;
				p_position.a[dimension_y] = PositionYMin;
				p_position.b[dimension_y] = PositionYMax;
				// Only the X and Y comparators change: all four distances become signed, the two
				// from a0 get a NegativeInfinity limit and the two from b0 get PositiveInfinity.
				for(int k = 0; k < dimensions; k++)
				{
					if(k == dimension_x || k == dimension_y)
					{
						c_position.Comparators[k].a0a1.SignedDistance = true;
						c_position.Comparators[k].a0a1.MaxDistance = double.NegativeInfinity;
						c_position.Comparators[k].b0a1.SignedDistance = true;
						c_position.Comparators[k].b0a1.MaxDistance = double.PositiveInfinity;
						c_position.Comparators[k].a0b1.SignedDistance = true;
						c_position.Comparators[k].a0b1.MaxDistance = double.NegativeInfinity;
						c_position.Comparators[k].b0b1.SignedDistance = true;
						c_position.Comparators[k].b0b1.MaxDistance = double.PositiveInfinity;
					}
				}
				// Reads EOCTypeChild elements within the parent and writes the position label; the
				// returned flag is ignored here, as in phases 2 and 3.
				op = new CClassifyByFeatures(this.EOCTypeParent
					, this.EOCTypeChild
					, positionLabel
					, p_position
					, projection
					, c_position
					, CClassifyByFeatures.ClassificationType.ClassifyByPosition
					, false);//
				op.Apply(analysis);
			}
			else
			{
				// Empty features and a default comparator, with the same input and output types as
				// the configured branch.
				op = new CClassifyByFeatures(this.EOCTypeParent
					, this.EOCTypeChild
					, positionLabel
					, new CFeatures(dimensions)
					, projection
					, new CFeaturesComparator(dimensions)
					, CClassifyByFeatures.ClassificationType.ClassifyByPosition
					, false);//
				op.Apply(analysis);
			}
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 1 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			//
			// Classification par Taille
			//
			System.Diagnostics.Trace.WriteLine("Phase 2 : Classification by Size...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			if(UseSize)
			{
				// a is fixed at zero and b takes SizeX or SizeY, so for SizeX 10 the X range is 0
				// to 10.
				CFeatures p_size = new CFeatures(dimensions);
				CFeaturesComparator c_size = new CFeaturesComparator(dimensions);
				p_size.a[dimension_x] = 0.0;
				p_size.b[dimension_x] = SizeX;
				p_size.a[dimension_y] = 0.0;
				p_size.b[dimension_y] = SizeY;
				// All three cases make a0b1 signed with a NegativeInfinity limit and b0a1 signed
				// with PositiveInfinity, differing only in a0a1 and b0b1; a value outside the enum
				// matches no case and leaves every comparator at its default.
				switch(SizeType)
				{
					// a0a1 gets NegativeInfinity and b0b1 PositiveInfinity, the same settings
					// phase 1 uses for position.
					case SizeClassificationType.Maximum:
					{
						for(int k = 0; k < dimensions; k++)
						{
							if(k == dimension_x || k == dimension_y)
							{
								c_size.Comparators[k].a0a1.SignedDistance = true;
								c_size.Comparators[k].a0a1.MaxDistance = double.NegativeInfinity;
								c_size.Comparators[k].a0b1.SignedDistance= true;		
								c_size.Comparators[k].a0b1.MaxDistance = double.NegativeInfinity;
								c_size.Comparators[k].b0a1.SignedDistance = true;	
								c_size.Comparators[k].b0a1.MaxDistance = double.PositiveInfinity;
								c_size.Comparators[k].b0b1.SignedDistance= true;
								c_size.Comparators[k].b0b1.MaxDistance = double.PositiveInfinity;
							}
						}
						break;
					}
					// Swaps those two: a0a1 gets PositiveInfinity and b0b1 NegativeInfinity.
					case SizeClassificationType.Minimum:
					{
						for(int k = 0; k < dimensions; k++)
						{
							if(k == dimension_x || k == dimension_y)
							{
								c_size.Comparators[k].a0a1.SignedDistance = true;
								c_size.Comparators[k].a0a1.MaxDistance = double.PositiveInfinity;
								c_size.Comparators[k].a0b1.SignedDistance= true;		
								c_size.Comparators[k].a0b1.MaxDistance = double.NegativeInfinity;
								c_size.Comparators[k].b0a1.SignedDistance = true;	
								c_size.Comparators[k].b0a1.MaxDistance = double.PositiveInfinity;
								c_size.Comparators[k].b0b1.SignedDistance= true;
								c_size.Comparators[k].b0b1.MaxDistance = double.NegativeInfinity;
							}
						}
						break;
					}
					// a0a1 and b0b1 turn unsigned with a limit of half the axis tolerance:
					// SizeXTolerance 4 gives 2 on X and SizeYTolerance 1 gives 0.5 on Y.
					case SizeClassificationType.Exact:
					{
						for(int k = 0; k < dimensions; k++)
						{
							if(k == dimension_x || k == dimension_y)
							{
								c_size.Comparators[k].a0a1.SignedDistance= false;
								c_size.Comparators[k].a0a1.MaxDistance = ((k == dimension_x) ? SizeXTolerance*0.5: SizeYTolerance*0.5);
								c_size.Comparators[k].a0b1.SignedDistance= true;
								c_size.Comparators[k].a0b1.MaxDistance = double.NegativeInfinity;
								c_size.Comparators[k].b0a1.SignedDistance = true;
								c_size.Comparators[k].b0a1.MaxDistance = double.PositiveInfinity;
								c_size.Comparators[k].b0b1.SignedDistance= false;
								c_size.Comparators[k].b0b1.MaxDistance = ((k == dimension_x) ? SizeXTolerance*0.5: SizeYTolerance*0.5);
							}
						}
						break;
					}
				}
				// Reads the position label filled in phase 1 rather than EOCTypeChild, and writes
				// the size label.
				op = new CClassifyByFeatures(this.EOCTypeParent
					, positionLabel													//  Eoctype child
					, sizeLabel														//  Eoctype new 
					, p_size														//  CFeatures
					, projection													//  Comparateur position identité pour les dimensions non-euclidiennes.
					, c_size														//  Comparateur 
					, CClassifyByFeatures.ClassificationType.ClassifyBySize			//  Type de classification
					, false);														//  Negation du résultat ?
				op.Apply(analysis);
			}
			else
			{
				op = new CClassifyByFeatures(this.EOCTypeParent
					, positionLabel
					, sizeLabel
					, new CFeatures(dimensions)
					, projection
					, new CFeaturesComparator(dimensions)
					, CClassifyByFeatures.ClassificationType.ClassifyBySize
					, false);//
				op.Apply(analysis);
			}
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 2 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			//
			// Classification par Forme
			//
			System.Diagnostics.Trace.WriteLine("Phase 3 : Classification by Form...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			// A true UseForm creates no phase-3 operator, so formLabel gets no elements and phase 4
			// inserts nothing.
			if(UseForm)
			{
			}
			else
			{
				// Passes the size-label elements on to the form label with empty features, using
				// ClassifyByPosition as phases 1 and 4 do.
				op = new CClassifyByFeatures(this.EOCTypeParent
					, sizeLabel
					, formLabel
					, new CFeatures(dimensions)
					, projection
					, new CFeaturesComparator(dimensions)
					, CClassifyByFeatures.ClassificationType.ClassifyByPosition
					, false);//
				op.Apply(analysis);
			}
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 3 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			//--
			// Insertion de eocTypeNewEOC
			//--
			System.Diagnostics.Trace.WriteLine("Phase 4 : Finally, inserts " + EOCTypeNewEOC +"...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			// Only this last classification sets the return value.
			op = new CClassifyByFeatures(this.EOCTypeParent
				, formLabel
				, this.EOCTypeNewEOC
				, new CFeatures(dimensions)
				, projection
				, new CFeaturesComparator(dimensions)
				, CClassifyByFeatures.ClassificationType.ClassifyByPosition
				, false);//
			result_success = op.Apply(analysis);
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 4 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.WriteLine("Phase 5 : Simplifications...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			// Calls CDelete with the new type and each temporary label, in the reverse of the
			// order the labels were filled: form, size, position.
			CDelete lbdel = new CDelete(EOCTypeNewEOC,formLabel,false,true); lbdel.Apply(analysis);
			lbdel = new CDelete(EOCTypeNewEOC,sizeLabel,false,true); lbdel.Apply(analysis);
			lbdel = new CDelete(EOCTypeNewEOC,positionLabel,false,true); lbdel.Apply(analysis);
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 5 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);

			System.Diagnostics.Trace.WriteLine("Phase 6 : Cleaning...", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
			System.Diagnostics.Trace.Indent();
			// Repeats the three deletions with the parent type in place of the new type, before
			// the labels themselves are removed.
			lbdel = new CDelete(EOCTypeParent,formLabel,false,true); lbdel.Apply(analysis);
			lbdel = new CDelete(EOCTypeParent,sizeLabel,false,true); lbdel.Apply(analysis);
			lbdel = new CDelete(EOCTypeParent,positionLabel,false,true); lbdel.Apply(analysis);
			// One CDeleteLabel is reused for the three labels by resetting EOCTypeName before each
			// Apply.
			CDeleteLabel lb_delete = new CDeleteLabel();
			lb_delete.EOCTypeName = formLabel; lb_delete.Apply(analysis);
			lb_delete.EOCTypeName = sizeLabel; lb_delete.Apply(analysis);
			lb_delete.EOCTypeName = positionLabel; lb_delete.Apply(analysis);
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine("Phase 6 : OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);

			System.Diagnostics.Trace.WriteLine("Euclidian features OK.", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);

			return result_success;
		}
		/// <summary>
		/// Lists every setting as name=value pairs, each followed by a comma including the last; a
		/// null type name prints as nothing because string concatenation treats null as empty.
		/// </summary>
		public override string ToString()
		{
			return "EuclidianFeatures:" + 
				"Parent="			+ EOCTypeParent+","+
				"Child="			+ EOCTypeChild+","+
				"New="				+ EOCTypeNewEOC+","+
				"UseForm="			+ UseForm.ToString()+","+
				"UsePosi="			+ UsePosition.ToString()+","+
				"UseSize="			+ UseSize.ToString()+","+
				"PosiXMin="			+ PositionXMin.ToString()+","+
				"PosiXMax="			+ PositionXMax.ToString()+","+
				"PosiYMin="			+ PositionYMin.ToString()+","+
				"PosiYMax="			+ PositionYMax.ToString()+","+
				"SizeType="			+ SizeType.ToString()+","+
				"SizeX="			+ SizeX.ToString()+","+
				"SizeXTol="			+ SizeXTolerance.ToString()+","+
				"SizeY="			+ SizeY.ToString()+","+
				"SizeYTol="			+ SizeYTolerance.ToString()+","+
				"FormXMin="			+ FormXMin.ToString()+","+
				"FormXMax="			+ FormXMax.ToString()+","+
				"FormYMin="			+ FormYMin.ToString()+","+
				"FormYMax="			+ FormYMax.ToString()+","+
				"Replace="			+ Replace.ToString()+","
				;
		}

	}
}
