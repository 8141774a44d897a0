using UnityEngine;
using System.Collections;
using CasualUtilities;

// this effects makes an object enter the screen lake a comet in a game of baseball putting
public class CrashInEffect : Effect
{
	Vector3 m_startPosition, m_targetPosition;
	Vector3[] m_path;
	Quaternion m_startRotation;
	public float m_wantedRotationSpeed;
	float m_rotationSpeed;
	Vector3 m_startScale;
	public float m_maxScaleFactor;
	
	void Start()
	{
		m_wantedRotationSpeed = 720f;
		m_rotationSpeed = getIdealRotationSpeed(m_wantedRotationSpeed, m_duration);
		m_maxScaleFactor = 2.0f;
	}

	void Update()
	{
		if(!IsPlaying)
			return;
		
		if(IsDelayed)
		{
			m_delay -= Time.deltaTime;
			return;
		}

		
		float percTime = easeOnPath(m_elapsed, 0.0f, 1.0f, m_duration);
		iTween.PutOnPath(gameObject, m_path, percTime); 
		transform.Rotate(new Vector3(0f, 0f, m_rotationSpeed * Time.deltaTime));
		transform.localScale = m_startScale * easeScaleFactor(m_elapsed, 1.0f, m_maxScaleFactor, m_duration);
		m_elapsed += Time.deltaTime;
		
		if(Completed)
			Stop();
	}
	
	public override void Play(Hashtable args = null)
	{
		IsPlaying = true;
		enabled = true;
		
		InitFromHashtable(args);
		
		m_elapsed = 0f;
		
		m_targetPosition = transform.position;
		m_startRotation = transform.rotation;
		m_startScale = transform.localScale;
		m_startPosition = getRandomPosOutOfScreen();
		m_path = createPath(m_startPosition, gameObject.transform.position, nbOfPointsOnPath: 5);
		
		iTween.PutOnPath(gameObject, m_path, 0f);
		
		OnEffectStarted(this);
	}
	
	public override void Stop()
	{
		if(!enabled || !IsPlaying)
			return;
		
		iTween.Stop(gameObject);
		transform.position = m_targetPosition;
		transform.rotation = m_startRotation;
		transform.localScale = m_startScale;
		enabled = false;
		IsPlaying = false;
		OnEffectEnded(this);
	}
	
	public override void Pause()
	{
		if(!enabled || !IsPlaying)
			return;
		
		iTween.Pause(gameObject);
		IsPlaying = false;
		OnEffectPaused(this);
	}
	
	public override void Resume()
	{
		if(!enabled || IsPlaying)
			return;
		
		iTween.Resume(gameObject);
		IsPlaying = true;
		OnEffectResumed(this);
	}
	
	public static Vector3 getRandomPosOutOfScreen(float distFromBorder = 1f, float zVal = 0f)
	{
		int edgeId = Random.Range(0, 3);	// 0: down, 1: up, 2: left
		float screenPosX = 0.0f;	// position in screen coordinates
		float screenPosY = 0.0f;
		Vector3 posOffset = new Vector3();
		
		if(edgeId == 0 || edgeId == 1)
		{
			// vertical edges
			screenPosX = Random.Range(0f, ScreenWorldUtilities.ScreenWidth() * 0.75f);
			screenPosY = edgeId == 0 ? 0.0f : ScreenWorldUtilities.ScreenHeight();
			posOffset.Set(0.0f, Mathf.Abs(distFromBorder) * (edgeId == 0 ? -1.0f : 1.0f), 0.0f);
		}
		else if(edgeId == 2)
		{
			// horizontal
			screenPosX = 0.0f;
			screenPosY = Random.Range(0f, ScreenWorldUtilities.ScreenHeight());
			posOffset.Set(Mathf.Abs(distFromBorder) * (-1.0f), 0f, 0f);
		}
		
		Vector3 screenPos = new Vector3(screenPosX, screenPosY, 0f);
		Vector3 worldPos = ScreenWorldUtilities.ScreenToWorld(screenPos);
		return worldPos + posOffset;
	}
	
	public static Vector3[] createPath(Vector3 startPoint, Vector3 endPoint, int nbOfPointsOnPath = 2)
	{
		nbOfPointsOnPath = nbOfPointsOnPath < 2 ? 2 : nbOfPointsOnPath;
		Vector3[] path = new Vector3[nbOfPointsOnPath];
		
		path[0] = startPoint;
		path[nbOfPointsOnPath - 1] = endPoint;
		
		if(nbOfPointsOnPath > 2)
		{
			int nbNonLinPoints = nbOfPointsOnPath - 2;	// random / non linearized points
			Vector3 posOffset = (endPoint - startPoint) / (nbNonLinPoints + 1);
			bool firstHalfSameSign = Random.Range(0,2) == 0;
			Vector3 sideVec = Vector3.Cross(posOffset, Vector3.forward).normalized * (firstHalfSameSign ? 1.0f : -1.0f);
			int halfNbPoints = Mathf.CeilToInt(nbNonLinPoints * 0.5f);
			float zLim = halfNbPoints + nbNonLinPoints / Vector3.Distance(endPoint, startPoint);
			
			for(int i = 1; i <= nbNonLinPoints; ++i)
			{	
				float coeff = (float)((halfNbPoints - (i % halfNbPoints)) / (float)halfNbPoints * zLim);
				path[i] = startPoint + posOffset * i + sideVec * coeff;
			}
		}
		
		return path;
	}
	
	static float easeOnPath(float time, float startVal, float endVal, float duration)
	{
		AnimationCurve curve = GameManager.Instance.Settings.Effects.EasingCurves.getCurve("CrashInCurve");
		
		if(curve == null)
			curve = AnimationCurve.EaseInOut(0, startVal, 1, endVal);
		
		return curve.Evaluate(time / duration);
	}
	
	static float easeScaleFactor(float time, float startVal, float endVal, float duration)
	{
		float returnValue = 0.0f;
		
		float percTime = time/duration;
		percTime = 2.0f * percTime - 1.0f;
		returnValue = -(percTime*percTime*percTime*percTime) + 1.0f;
		return startVal + returnValue * (endVal - startVal);
	}
	
	private static float getIdealRotationSpeed(float wantedSpeed, float duration)
	{
		// On veut un angle relativement stable a la fin
		// Soit cz la vitesse par seconde voulu, et dz le temps total de la rotation
		// On veut que cz*dz % 360 = 0 pour que la rotation soit stable
		// Hors on ne peut pas modifier les valeurs de la duree, donc on va modifier la vitesse de rotation de l'obj
		// Soit c la valeur a retourner
		// c >= cz et c*dz % 360 = 0
		// => cz*dz % 360 = k et c*dz % 360 = n (k,n € [0,360]) et n = 0 <=> k = 0
		// => c*dz % 360 = n and c*dz = x*360 + k (x € N)
		// c = (x*360/dz + k/dz) 
		// => c*dz % 360 = k/dz % 360 = n
		
		float rest = wantedSpeed * duration % 360.0f;
		rest -= rest >= 180.0f ? 360.0f : 0.0f;
		return wantedSpeed - rest/duration; // c'est ok on a irest =~ 0

	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		
		if(m_path != null)
			iTween.DrawPath(m_path);
	}
}
