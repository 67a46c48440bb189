// Stand-in of the Unity engine (UnityEngine.AsyncOperation), written from the callers in src/.
namespace UnityEngine
{
	// Completes in the frame after it was started (see EngineLoop.Step).
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_StartFrame;
		bool m_AllowActivation = true;

		internal AsyncOperation() { EngineLoop.AddAsync(this); }

		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : (m_AllowActivation ? 0f : 0.9f);

		public bool allowSceneActivation
		{
			get => m_AllowActivation;
			set => m_AllowActivation = value;
		}

		// called by the loop when the operation may finish; false keeps it pending
		internal bool TryFinish()
		{
			if (!m_AllowActivation) return false;
			Finish();
			m_Done = true;
			return true;
		}

		internal virtual void Finish() { }
	}
}
