/*
 * Runs the endless wave loop as a singleton. Outside the intro and outro, Update counts a timer
 * down. While idle (currentState -1) it starts a sub-wave when sub-waves remain, or otherwise a
 * new wave. While a spawner is active, it polls that spawner's isDone and then goes idle with the
 * in-wave or between-wave delay. BeginNewWave scales the sub-wave count and both delays linearly
 * over a difficulty's stages and raises the difficulty after the last stage. Each second it also
 * rolls the building type and, once past a difficulty threshold, the chance to start a HyperChase.
 */
using UnityEngine;

public class GameDirector : MonoBehaviour {

	public static GameDirector instance;

	[Header("Difficulty")]
	public int difficulty;

	[Header("Waves")]
    public Wave[] waves;

	[System.Serializable]
    public class Wave
    {
		[Header("Задержка между появлением новых противников")]
        public float minInWaveDelay;
        public float maxInWaveDelay;

		[Header("Количество противников в подволне")]
        public int minEnemiesInWave;
        public int maxEnemiesInWave;

		[Header("Задержка между подволнами")]
        public float minBetweenDelay;
        public float maxBetweenDelay;

		[Header("Настройка специальных противников")]
        public bool allowHelicopters;
        public bool allowBarriers;
        public bool allowTurrets;

		[Header("Необходимо ли убить всех противников перед спавном следующих?")]
		public bool needClearScreen;

		[Header("Количество подволн/этапов")]
        public int stages;

		[Header("Переключение застройки")]
		public BuildingSwitcher buildingSwitcher;

		[Header("Шансы спавна противников")]
		public float mineChance 		= 0.25f;
		public float barrierChance 		= 0.25f;
		public float birdChance 		= 0.25f;
		public float helicopterChance 	= 0.25f;

        /// <summary>
        /// Cumulative weights in the order mine, bird, barrier, helicopter. Disallowed types are
        /// left out of the roll range, and the remaining weights keep their relative odds. With all
        /// four at 0.25 and both allowed: below 0.25 gives 0, below 0.5 gives 1, below 0.75 gives
        /// 2, otherwise 3. BeginNewSubWave maps 0 to MineSpawner, 1 to FlyingEnemiesController, 2
        /// to barriers and 3 to helicopters.
        /// </summary>
        public int GetRandomEnemy(){
            int result = 0;
			
			float mineStep 			= mineChance;
			float birdStep 			= mineStep + birdChance;
			float barrierStep 		= birdStep + barrierChance;
			float helcopterSteap 	= barrierStep + helicopterChance;

            if(!allowBarriers && !allowHelicopters){
                float randomBorder = Random.Range(0.0f, birdStep);

                if(randomBorder < mineChance)	result = 0;
                else							result = 1;
            } else if(allowBarriers && !allowHelicopters){
                float randomBorder = Random.Range(0.0f, barrierStep);

                if(randomBorder < mineChance)			result = 0;
				else if(randomBorder < birdStep)		result = 1;
				else 									result = 2;
            } else if(!allowBarriers && allowHelicopters){
                float randomBorder = Random.Range(0.0f, birdStep + helicopterChance);

				if(randomBorder < mineChance)			result = 0;
				else if(randomBorder < birdStep)		result = 1;
				else 									result = 3;
			} else {
                float randomBorder = Random.Range(0.0f, helcopterSteap);

				if(randomBorder < mineChance)			result = 0;
				else if(randomBorder < birdStep)		result = 1;
				else if(randomBorder < barrierStep)		result = 2;
				else 									result = 3;
            }

            return result;
        }

        public float GetInWaveDelayPerStage(){
            // Step by which the in-wave delay shrinks per stage. With max 4, min 2 and 4 stages
            // this is 0.5, so stage 4 reaches 2. A stages value of 0 makes this infinite.
            return (maxInWaveDelay - minInWaveDelay) / (float)stages;
        }

        public float GetBetweenDelayPerStage(){
            return (maxBetweenDelay - minBetweenDelay) / (float)stages;
        }

        public int GetEnemiesPerStage(){
            // Integer division truncates: with min 3, max 10 and 4 stages the step is 1, so stage
            // 4 gives 7 sub-waves. A stages value of 0 throws DivideByZeroException.
            return (maxEnemiesInWave - minEnemiesInWave) / stages;
        }
    }

	[System.Serializable]
	public class BuildingSwitcher {

		[Tooltip("Шанс спавна CountrySide за секунду")]
		public float countrySideChance = 0.1f;
		[Tooltip("Шанс спавна средней застройки за секунду")]
		public float middleChance = 0.1f;
		[Tooltip("Шанс спавна небоскребов за секунду")]
		public float skyChance = 0.1f;

		/// <summary>
		/// Weighted roll returning 0, 1 or 2 for countryside, middle or skyscraper buildings. With
		/// the defaults of 0.1 each, every type has a one-in-three chance.
		/// </summary>
		public int GetChance () {
			int result = 0;

			float step1 = countrySideChance;
			float step2 = step1 + middleChance;
			float step3 = step2 + skyChance;

			float randomBorder = Random.Range(0.0f, step3);

			if (randomBorder < step1) 	result = 0;
			else if (randomBorder < step2) 	result = 1;
			else 	result = 2;

			return result;
		}
	}

	[Header("Hyper Chase - настройки спавна")]
	[Tooltip("Уровень сложности, с которого начинает появляться HyperChase")]
	public int hyperChaseStartLevel = 3;
	[Tooltip("Шанс первого появления HyperChase")]
	public float hyperChaseFirstChance = 0.2f;
	[Tooltip("Начальный шанс HyperChase")]
	public float hyperChaseMinChance = 0.1f;
	[Tooltip("Максимальный шанс HyperChase")]
	public float hyperChaseMaxChance = 0.3f;
	[Tooltip("Множитель шанс HyperChase")]
	public float hyperChaseChanceMultiplier = 2f;
	
	[HideInInspector]
	public float hyperChaseServiceTimer;
	[HideInInspector]
	public int hyperChaseCount;

	[Header("Hyper Chase - настройки времени")]
	[Tooltip("Максимальная длительность QTE HyperChase'a")]
	public float hyperChaseMaxTime = 4f;
	[Tooltip("Минимальная длительность QTE HyperChase'a")]
	public float hyperChaseMinTime = 2f;
	[Tooltip("Множитель времени в QTE HyperChase'a")]
	public float hyperChaseTimeMultiplier = 0.9f;

	[Header("HyperChase - настройки награды")]
	[Tooltip("Базовая награда за HyperChase")]
	public float hyperChaseBaseAward = 500f;
	[Tooltip("Увелечение награды за каждый последующий HyperChase")]
	public float hyperChaseAdditionalAward = 100f;

	[Header("Wave - current state")]
	public int currentState;

	public int subwaves;
	public int stage;

	public float currentInDelay;
	public float currentBetweenDelay;

	public float timer;

	[Header("Wave - special enemies")]
	public bool allowTurrets;
	public bool allowHelicopters;
	public bool allowBarriers;

	[Header("Wave - special")]
	public bool needClearScreen = true;
	
	// Use this for initialization
	void Awake () {
		if(instance == null){
			instance = this;
		}
	}
	
	void Start () {
		difficulty = 0;
		
		subwaves = 0;
		// Starting at -1 makes the first BeginNewWave move to stage 0. The timer of -1 lets that
		// wave begin on the first Update.
		stage = -1;
		
		currentState = -1;
		
		timer = -1;
	}

	void BeginNewSubWave(){
		// The count drops before spawning, so 0 means the sub-wave now running is the wave's last.
		subwaves--;
		
		currentState = waves[difficulty].GetRandomEnemy();

		switch(currentState){
			case 0: MineSpawner.instance.Spawn(difficulty); break;
			case 1: FlyingEnemiesController.instance.Spawn(difficulty); break;
			case 2: BarrierSpawnerController.instance.Spawn(difficulty); break;
			case 3: HelicopterSpawnController.instance.SpawnHelicopter(difficulty); break;
		}
	}
	
	/// <summary>
	/// Any state outside 0–3 reports not done.
	/// </summary>
	bool CheckSubWaveState(){
		bool result = false;
		
		switch(currentState){
			case 0: result = MineSpawner.instance.isDone; break;
			case 1: result = FlyingEnemiesController.instance.isDone; break;
			case 2: result = BarrierSpawnerController.instance.isDone; break;
			case 3: result = HelicopterSpawnController.instance.isDone; break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Difficulty is clamped to the last wave entry, so once it is reached that entry repeats
	/// forever with its stages cycling.
	/// </summary>
	void RiseDifficulty(){
		difficulty++;
		
		if(difficulty > waves.Length - 1){
			difficulty = waves.Length - 1;
		}
		
		stage = 0;
	}
	
	void BeginNewWave(){
		stage++;
		
		// Stage runs from 0 to stages inclusive, so each difficulty plays stages + 1 waves before
		// rising and starting again at stage 0.
		if(stage > waves[difficulty].stages){
			RiseDifficulty();
		}
		
		// With minEnemiesInWave 3 and a step of 2, stage 2 gives 7 sub-waves.
		subwaves = waves[difficulty].minEnemiesInWave + stage * waves[difficulty].GetEnemiesPerStage();
		
		// Both delays shrink from their max toward their min as the stage grows.
		currentInDelay = waves[difficulty].maxInWaveDelay - stage * waves[difficulty].GetInWaveDelayPerStage();
		currentBetweenDelay = waves[difficulty].maxBetweenDelay - stage * waves[difficulty].GetBetweenDelayPerStage();

		allowHelicopters = waves[difficulty].allowHelicopters;
		allowTurrets = waves[difficulty].allowTurrets;

		// FlyingEnemiesController.Update reads this flag to decide whether it must wait for its
		// enemies to die.
		needClearScreen = waves[difficulty].needClearScreen;
	}

	/// <summary>
	/// Rolls at most once per second. The chance is hyperChaseMinChance × multiplier^count, capped
	/// at hyperChaseMaxChance. With 0.1 and 2: count 1 gives 0.2, and count 2 gives 0.4, which is
	/// capped to 0.3.
	/// </summary>
	void HyperChaseLogic () {
		// Если сложность выше порога И мы ещё не на боссе И плеер не проходит трансфер
		if (difficulty >= hyperChaseStartLevel && GameController.instance.stage == 2 && !PlayerController.instance.transitionSequence) {
			hyperChaseServiceTimer -= Time.deltaTime;	// Засекаем таймер
			if (hyperChaseServiceTimer < 0f) {
				hyperChaseServiceTimer = 1f;
				float chance = 0f;

				// Высчитываем шанс каждую секунду
				if (hyperChaseCount == 0) {
					chance = hyperChaseFirstChance;
				} else {
					chance = hyperChaseMinChance;
					for (int i = 0; i < hyperChaseCount; i++) {
						chance *= hyperChaseChanceMultiplier;
					}
					if (chance > hyperChaseMaxChance) {
						chance = hyperChaseMaxChance;
					}
				}
				
				float randomBorder = Random.Range (0.0f, 1.0f);
				if (randomBorder < chance) {
					HyperChase.instance.StartHyperChase ();
				}
			}
		}
	}

	void Update () {
		if(!GameController.instance.isIntro && !GameController.instance.isOutro){
			BuildingSwitch();
			
			timer -= Time.deltaTime;

			// The timer keeps running while a spawner is active, but it is overwritten when the
			// spawner reports done, so only the delay set there matters.
			if(currentState == -1){
				if(subwaves > 0){
					if(timer < 0){
						BeginNewSubWave();
					}
				} else {
					if(timer < 0){
						BeginNewWave();
					}
				}
			} else if(currentState > -1){
				// With sub-waves left the director waits the in-wave delay. Otherwise it waits the
				// between-wave delay, and the next idle tick starts a new wave.
				if(CheckSubWaveState()){
					if(subwaves > 0){
						timer = currentInDelay;
						currentState = -1;
					} else {
						timer = currentBetweenDelay;
						currentState = -1;

					}
				}
			}

			HyperChaseLogic();
		}
	}

	[Header("Building switch")]
	float buildingSwitchTimer = 1f;

	/// <summary>
	/// Rerolls the building type once per second. Endless mode uses the current wave's weights, and
	/// story mode uses those of the last story level.
	/// </summary>
	void BuildingSwitch () {
		buildingSwitchTimer -= Time.deltaTime;

		if (buildingSwitchTimer < 0f) {
			buildingSwitchTimer = 1f;
			if (GameController.instance.isEndless) {
				LevelConstructor.instance.typeOfBuildings = waves[difficulty].buildingSwitcher.GetChance();
			} else {
				StoryLevel level = DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel);
				
				LevelConstructor.instance.typeOfBuildings = level.buildingSwitcher.GetChance();
			}
			
		}
	}
}
