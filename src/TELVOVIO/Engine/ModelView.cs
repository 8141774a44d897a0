/*
 * Holds the current model and notifies listeners on each assignment. OnSetModel fires on every
 * set, even of the same model, and OnSetModelNull also fires when the new model is null.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class ModelView : BaseMonoBehaviour
	{
		public SuccessDelegate OnSetModel;
		public SuccessDelegate OnSetModelNull;

		[System.NonSerialized] Model m_model;
		
		
		public Model model {
			get
			{
				return m_model;
			}
			set
			{
				SetModel(value);
			}
		}
		
		public bool HasModel {
			set {
			}
			get {
				return model!=null;
			}
		}
		
		public void SetModel(Model a_model) {
			m_model = a_model;
			
			if(OnSetModel != null) {
				OnSetModel();
			}
			if(OnSetModelNull != null && a_model==null) {
				OnSetModelNull();
			}
		}
	}
}
