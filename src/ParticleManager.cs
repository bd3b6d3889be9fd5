/*
 * Spawns short-lived particle effects for skills, items and cleared bubbles, either at world
 * positions under a board-side parent or under a UI-side parent. One instance is registered
 * through InitInstance. Init must then run once to load the prefabs from Resources and find the
 * two parent objects, because every spawn reads those fields. Grid-based skill effects turn a row
 * and column into a BubbleManager cell position and start a coroutine that waits the given delay
 * before spawning. Most spawned objects are played and then destroyed after their main particle
 * duration.
 */
using UnityEngine;
using System.Collections;

public class ParticleManager : MonoBehaviour
{
	// 인스턴스 선언
	private static ParticleManager s_Instance = null;

	// 프로퍼티 형태로 외부에 노출됨
	public static ParticleManager Instance
	{
		get
		{
			return s_Instance;
		}
	}

	/// <summary>
	/// Relies on UnityEngine.Object's bool conversion, so it also returns false once the registered
	/// instance has been destroyed.
	/// </summary>
	public static bool IsInstance()
	{
		return (s_Instance) ? true : false;
	}

	// 인스턴스 초기화
	public void InitInstance()
	{
		// The first caller becomes the shared instance; any later copy destroys its whole
		// GameObject instead of replacing it.
		if (s_Instance == null)
		{
			s_Instance = this;
		}
		else
			Destroy(this.gameObject);
	}

	/// <summary>
	/// Parent for world-positioned effects over the board. It is found by name in Init and is null
	/// until then.
	/// </summary>
	private GameObject objParticleMap;
	/// <summary>
	/// Parent for effects placed on the UI, also found by name in Init.
	/// </summary>
	private GameObject objParticleUI;

	// 스킬별 파티클
	private GameObject objRedExplosion;
	private GameObject objGreenLight;
	private GameObject objYellowExplosion;
	private GameObject objYellowLightning;
	private GameObject objBlueExplosion;
	private GameObject objBlueSlash;
	/// <summary>
	/// Each of these three arrays holds one prefab per skill color, indexed by the SkillColor value
	/// cast to int. Init fills the red, yellow, green and blue slots.
	/// </summary>
	private GameObject[] objSkillReady = new GameObject[4];
	private GameObject[] objSkillUse = new GameObject[4];
	private GameObject[] objClearParticle = new GameObject[4];

	public void Init()
	{
		objSkillReady[(int)SkillManager.SkillColor.Red] = (GameObject)Resources.Load("particle/ef_skill_ready_red", typeof(GameObject));
		objSkillReady[(int)SkillManager.SkillColor.Yellow] = (GameObject)Resources.Load("particle/ef_skill_ready_yellow", typeof(GameObject));
		objSkillReady[(int)SkillManager.SkillColor.Green] = (GameObject)Resources.Load("particle/ef_skill_ready_green", typeof(GameObject));
		objSkillReady[(int)SkillManager.SkillColor.Blue] = (GameObject)Resources.Load("particle/ef_skill_ready_blue", typeof(GameObject));

		objSkillUse[(int)SkillManager.SkillColor.Red] = (GameObject)Resources.Load("particle/ef_skill_cannon_red", typeof(GameObject));
		objSkillUse[(int)SkillManager.SkillColor.Yellow] = (GameObject)Resources.Load("particle/ef_skill_cannon_yellow", typeof(GameObject));
		objSkillUse[(int)SkillManager.SkillColor.Green] = (GameObject)Resources.Load("particle/ef_skill_cannon_green", typeof(GameObject));
		objSkillUse[(int)SkillManager.SkillColor.Blue] = (GameObject)Resources.Load("particle/ef_skill_cannon_blue", typeof(GameObject));

		objClearParticle[(int)SkillManager.SkillColor.Red] = (GameObject)Resources.Load("particle/ef_clear_red", typeof(GameObject));
		objClearParticle[(int)SkillManager.SkillColor.Yellow] = (GameObject)Resources.Load("particle/ef_clear_yellow", typeof(GameObject));
		objClearParticle[(int)SkillManager.SkillColor.Green] = (GameObject)Resources.Load("particle/ef_clear_green", typeof(GameObject));
		objClearParticle[(int)SkillManager.SkillColor.Blue] = (GameObject)Resources.Load("particle/ef_clear_blue", typeof(GameObject));

		// GameObject.Find only returns an active object with exactly this name; if none exists the
		// field stays null.
		objParticleMap = GameObject.Find("-Particle_Map");
		objParticleUI = GameObject.Find("-Particle_UI");

		objRedExplosion = (GameObject)Resources.Load("particle/ef_skill_red_explosion", typeof(GameObject));
		objGreenLight = (GameObject)Resources.Load("particle/ef_skill_green_light", typeof(GameObject));
		objYellowExplosion = (GameObject)Resources.Load("particle/ef_skill_yellow_explosion", typeof(GameObject));
		objYellowLightning = (GameObject)Resources.Load("particle/ef_skill_yellow_lightning", typeof(GameObject));
		objBlueExplosion = (GameObject)Resources.Load("particle/ef_skill_blue_explosion", typeof(GameObject));
		objBlueSlash = (GameObject)Resources.Load("particle/ef_skill_blue_slash", typeof(GameObject));
	}

	public void ParticleSkillReady(SkillManager.SkillColor _SkillColor, Vector3 _vPosition)
	{
		// Spawns the ready prefab for the color at a world position under the board parent.
		// ParticleUseItem follows this same path.
		ShowParticle(objSkillReady[(int)_SkillColor], objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillUse(SkillManager.SkillColor _SkillColor)
	{
		// This is a local offset under the UI parent, not a world position, which is why
		// ShowParticleLocal is used here.
		Vector3 vPosition = new Vector3(0f, 140f, 0f);

		ShowParticleLocal(objSkillUse[(int)_SkillColor], objParticleUI.transform, vPosition);
	}

	public void ParticleSkillRedExplosionStart(int _nRow, int _nCol, float _fDelay = 0f)
	{
		// Row-major index into the flat grid list: with nMaxCol of 8, row 2 and column 3 give 2 *
		// 8 + 3 = 19. The cell's position is read now, before the delay, so a later move of that
		// cell does not move the effect.
		int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
		StartCoroutine(ParticleSkillRedExplosion(BubbleManager.listBoxGrid[nIndex].transform.position, _fDelay));
	}

	IEnumerator ParticleSkillRedExplosion(Vector3 _vPosition, float _fDelay = 0f)
	{
		// Every grid coroutine below uses the same wait-then-spawn pattern; only the prefab
		// differs, plus a height override in the slash.
		yield return new WaitForSeconds(_fDelay);

		ShowParticle(objRedExplosion, objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillYellowLightningStart(int _nRow, int _nCol, float _fDelay = 0f)
	{
		int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
		StartCoroutine(ParticleSkillYellowLightning(BubbleManager.listBoxGrid[nIndex].transform.position, _fDelay));
	}

	IEnumerator ParticleSkillYellowLightning(Vector3 _vPosition, float _fDelay = 0f)
	{
		yield return new WaitForSeconds(_fDelay);

		ShowParticle(objYellowLightning, objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillYellowExplosionStart(int _nRow, int _nCol, float _fDelay = 0f)
	{
		int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
		StartCoroutine(ParticleSkillYellowExplosion(BubbleManager.listBoxGrid[nIndex].transform.position, _fDelay));
	}

	IEnumerator ParticleSkillYellowExplosion(Vector3 _vPosition, float _fDelay = 0f)
	{
		yield return new WaitForSeconds(_fDelay);

		ShowParticle(objYellowExplosion, objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillBlueSlashStart(int _nRow, int _nCol, float _fDelay = 0f)
	{
		int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
		StartCoroutine(ParticleSkillBlueSlash(BubbleManager.listBoxGrid[nIndex].transform.position, _fDelay));
	}

	IEnumerator ParticleSkillBlueSlash(Vector3 _vPosition, float _fDelay = 0f)
	{
		yield return new WaitForSeconds(_fDelay);

		// After the wait, only the height is set to 5; the cell's x and z are kept.
		_vPosition.y = 5f;

		ShowParticle(objBlueSlash, objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillBlueExplosionStart(int _nRow, int _nCol, float _fDelay = 0f)
	{
		int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
		StartCoroutine(ParticleSkillBlueExplosion(BubbleManager.listBoxGrid[nIndex].transform.position, _fDelay));
	}

	IEnumerator ParticleSkillBlueExplosion(Vector3 _vPosition, float _fDelay = 0f)
	{
		yield return new WaitForSeconds(_fDelay);

		ShowParticle(objBlueExplosion, objParticleMap.transform, _vPosition);
	}

	public void ParticleSkillGreenLight()
	{
		GameObject objParticle;
		// The instance keeps the prefab's own transform values, and SetParent keeps its world
		// position by default. No position, Play call or timed Destroy is applied here.
		objParticle = Instantiate(objGreenLight);

		objParticle.transform.SetParent(objParticleMap.transform);
	}

	private void ShowParticle(GameObject _objParticle, Transform _Parent, Vector3 _vPosition)
	{
		GameObject objParticle;
		objParticle = Instantiate(_objParticle);

		// Parenting first and then setting the world position puts the effect exactly at
		// _vPosition, whatever the parent's transform is.
		objParticle.transform.SetParent(_Parent);
		objParticle.transform.position = _vPosition;

		ParticleSystem particle = objParticle.GetComponent<ParticleSystem>();
		particle.Play();

		// The object is removed after main.duration seconds, so its lifetime follows the prefab's
		// configured duration. GetComponent reads the ParticleSystem on the prefab's root object.
		Destroy(objParticle, particle.main.duration);
	}

	private void ShowParticleLocal(GameObject _objParticle, Transform _Parent, Vector3 _vLocalPosition)
	{
		GameObject objParticle;
		objParticle = Instantiate(_objParticle);

		objParticle.transform.SetParent(_Parent);
		// Sets localPosition, so the offset is measured in the UI parent's space. For example, (0,
		// 140, 0) from ParticleSkillUse lands 140 units up from the parent's origin.
		objParticle.transform.localPosition = _vLocalPosition;

		ParticleSystem particle = objParticle.GetComponent<ParticleSystem>();
		particle.Play();

		Destroy(objParticle, particle.main.duration);
	}

	// 아이템 사용
	public void ParticleUseItem(SkillManager.SkillColor _SkillColor, Vector3 _vPosition)
	{
		ShowParticle(objSkillReady[(int)_SkillColor], objParticleMap.transform, _vPosition);
	}

	// 일반모드 슛 버블 파괴
	public void ClearShootParticle(Vector3 _vPosition)
	{
		GameObject objParticle;
		// Reuses the blue skill explosion prefab for a shot bubble in normal mode and repeats
		// ShowParticle's steps inline.
		objParticle = Instantiate(objBlueExplosion);

		objParticle.transform.SetParent(objParticleMap.transform);
		objParticle.transform.position = _vPosition;

		ParticleSystem particle = objParticle.GetComponent<ParticleSystem>();
		particle.Play();

		Destroy(objParticle, particle.main.duration);
	}

	public void ParticleUseResult(int _nColor, Vector3 _vPosition)
	{
		// _nColor indexes the four clear prefabs directly, so it must be 0 to 3 in SkillColor
		// order. The effect goes under the UI parent but is placed at a world position.
		ShowParticleUseResult(objClearParticle[_nColor], objParticleUI.transform, _vPosition);
	}

	private void ShowParticleUseResult(GameObject _objParticle, Transform _Parent, Vector3 _vPosition)
	{
		GameObject objParticle;
		objParticle = Instantiate(_objParticle);

		objParticle.transform.SetParent(_Parent);
		// Same steps as ShowParticle; the caller passes the UI parent.
		objParticle.transform.position = _vPosition;

		ParticleSystem particle = objParticle.GetComponent<ParticleSystem>();
		particle.Play();

		Destroy(objParticle, particle.main.duration);
	}
}
