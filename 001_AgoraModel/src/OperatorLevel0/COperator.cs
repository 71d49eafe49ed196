using System.Collections.Generic;

namespace Agora.Model.OperatorLevel0
{
	/// <summary>
	/// Base for operators that match the pattern graph against an element tree and, for each
	/// accepted pairing, call UpdateGraph. Subclasses supply EvaluatePairing and UpdateGraph.
	/// </summary>
	public abstract class COperator
	{
		public Agora.Model.ImageAnalysis.CPattern Pattern
		{
			get
			{
				return _Pattern;
			}
			set
			{
				_Pattern = value;
			}
		}
		public Agora.Model.ImageAnalysis.CFeatureMode[] FeatureModes
		{
			get
			{
				return _FeatureModes;
			}
			set
			{
				_FeatureModes = value;
			}
		}
		public Agora.Model.OperatorLevel0.Pairing.CPairingEvaluator PairingEvaluator
		{
			get
			{
				return _PairingEvaluator;
			}
			set
			{
				_PairingEvaluator = value;
			}
		}
		public bool EnableNeighbourhood
		{
			get
			{
				return _EnableNeighbourhood;
			}
			set
			{
				_EnableNeighbourhood = value;
			}
		}
		public double[] Neighbourhood
		{
			get
			{
				return _Neighbourhood;
			}
			set
			{
				_Neighbourhood = value;
			}
		}
		public Agora.Model.Utils.CNeighbourMap NeighbourMap
		{
			get
			{
				return _NeighbourMap;
			}
			set
			{
				_NeighbourMap = value;
			}
		}
		/// <summary>
		/// Counts applied operations across calls to Apply, so the trace progress marks keep going
		/// between runs.
		/// </summary>
		protected int _OperationsCount = 0;
		protected int _RecurseLevel = 0;
		/// <summary>
		/// When false, the child and arrangement loops stop after the first success for the current
		/// candidate; the tree walk itself still visits every node.
		/// </summary>
		public bool Multiple = true;
		private Agora.Model.ImageAnalysis.CPattern _Pattern = null;
		private Agora.Model.ImageAnalysis.CFeatureMode[] _FeatureModes = null;
		private Agora.Model.OperatorLevel0.Pairing.CPairingEvaluator _PairingEvaluator = null;
		private bool _EnableNeighbourhood = false;
		private double[] _Neighbourhood = null;
		private Agora.Model.Utils.CNeighbourMap _NeighbourMap = null;

		public COperator(Agora.Model.ImageAnalysis.CPattern p)
		{
			_Pattern = p;
		}
		/// <summary>
		/// Walks the whole subtree of root depth-first, without recursion, trying the pattern root
		/// on every node. Returns true if at least one pairing was applied.
		/// </summary>
		public virtual bool Apply(Agora.Model.ImageAnalysis.CEOC root)
		{
			bool success = false;
			Agora.Model.ImageAnalysis.CEOC p_root = _Pattern.Graph.GetRoot();
			Agora.Model.ImageAnalysis.CEOC candidate = root;
			
			// False while climbing back up to a parent, so that a node already matched is not
			// matched again and its children are not re-entered.
			bool step = true;

			while(candidate != null)
			{
				if(step && (p_root.IsMatching(candidate)) )
				{
					/*
					 * Si le p_root et le candidat sont compatibles,
					 * on cherche le reste.
					 */
					p_root.PairWithCandidate(candidate.Node);
					// The pattern shape sets the search: no child pattern means the root pairing
					// alone is evaluated, one child means a scan of the candidate's children, and
					// more means iterating arrangements.
					if( p_root.Childs.Count == 0)
					{
						/*
						 * Pas de fils, on peut déjà évaluer.
						 */
						if( EvaluatePairing() )
						{
							/*
							 * Stoker le couple
							 * p_candidate candidate
							 * en mode local
							 */
							p_root.PairingStore();
							/*
							 * On l'applique
							 */
							UpdateGraph();
							/*
							 * Supprimer la mémoire locale du couple.
							 */
							p_root.PairingRemove();
							/*
							 * signaler qu'un résultat a été obtenu.
							 */
							success = true;
							IncOperationsCount();
						}
					}
					else if( p_root.Childs.Count == 1)
					{
						/*
						 * Itèrer sur les fils des le candidat courant.
						 */
						LinkedListNode<Agora.Model.ImageAnalysis.CEOC> p_child = p_root.Childs.First;
						LinkedListNode<Agora.Model.ImageAnalysis.CEOC> candidate_child = candidate.Childs.First;
						// With Multiple false, the first successful pairing ends the scan of
						// children.
						while( candidate_child != null && (!success || (success && Multiple) ) )
						{
							if(	p_child.Value.IsMatching( candidate_child.Value ) )
							{
								/*
								 * Apparier les couples.
								 */
								p_child.Value.PairWithCandidate( candidate_child );
								bool pairing_success = EvaluatePairing();
								// Advance before UpdateGraph runs, so the iteration still holds a
								// valid next node even if the update changes the current child.
								candidate_child = candidate_child.Next;
								if( pairing_success )
								{
									p_root.PairingStore();
									p_child.Value.PairingStore();
									UpdateGraph();
									p_child.Value.PairingRemove();
									p_root.PairingRemove();
									success = true;
									IncOperationsCount();
								}
								/*
								 * supprimer l'appariement du candidat.
								 */
								p_child.Value.UnpairCandidate();
							}
							else
							{
								candidate_child = candidate_child.Next;
							}
						}
					}
					else
					{
						/*
						 * Appliquer toutes les arrangements
						 * possibles sur les fils
						 * Itèrer sur les points de voisinage
						 */
						if(_EnableNeighbourhood)
						{
							// The neighbour map is rebuilt for each candidate, sized to its
							// dimension count, and passed to CArrangement to restrict which
							// children can be combined.
							_NeighbourMap = new Agora.Model.Utils.CNeighbourMap(candidate.GetDimensions().Length);
							_NeighbourMap.Builds(candidate, _Neighbourhood);
						}
						else
						{
							_NeighbourMap = null;
						}
						/*
						 * Itérer via CArrangement
						 */
						Agora.Model.Utils.CArrangement arrangment= new Agora.Model.Utils.CArrangement(p_root, candidate, _NeighbourMap);
						bool arrangement_stepping = arrangment.GetFirst();
						/*
						 * Itérer sur les arrangements possibles
						 */
						while( arrangement_stepping && (!success || (success && Multiple) ) )
						{
							/*
							 * Evaluer l'arrangement
							 */
							bool pairing_success = EvaluatePairing();
							if( pairing_success )
							{
								/*
								 * on stoke le matching
								 */
								arrangment.PairingStore();
								/*
								 * On arrange l'itération pour
								 * le prochain évaluation
								 */
								arrangement_stepping = arrangment.GetFirst();

								/*
								 * On applique l'arrangement.
								 */
								UpdateGraph();

								/*
								 * On supprime le matching.
								 */
								arrangment.PairingRemove();
								success = true;
								IncOperationsCount();
							}
							else
							{
								arrangement_stepping = arrangment.GetNext();
							}
							
						}
					}
					// Always release the root pairing before moving on, so the next candidate
					// starts unpaired.
					p_root.UnpairCandidate();
				}
				// Descend first, then move to the next sibling; when there are none left, go up to
				// the parent with step false so only its siblings are tried. The walk ends when
				// Parent is null at the top.
				if( candidate.Childs.First != null && step)
				{							
					candidate = candidate.Childs.First.Value;
				}
				else 
				{
					if(candidate.Node.Next != null)
					{
						candidate = candidate.Node.Next.Value;
						step = true;
					}
					else
					{
						// Going up marks the parent as visited: on the next pass it is neither
						// matched nor descended into again.
						candidate = candidate.Parent;
						step = false;
					}
				}
			}
			return success;
		}
		/// <returns>
		/// True, si le couple d'EOC généré par _Pattern est valide.
		/// </returns>
		protected abstract bool EvaluatePairing(); 

		/// <summary>
		/// Appliquer les modifications sur le graphe.
		/// </summary>
		protected abstract void UpdateGraph();

		private void IncOperationsCount()
		{
			_OperationsCount++;
			// Progress trace: one '#' every 100 operations, plus a line break every 5000.
			if(_OperationsCount%100 == 0)
			{
				System.Diagnostics.Trace.Write("#");
			}
			if(_OperationsCount%5000 == 0)
			{
				System.Diagnostics.Trace.WriteLine("#");
			}
		}
	}
}
