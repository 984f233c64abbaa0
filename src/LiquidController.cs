/*
 * Drives a particle liquid: it feeds device tilt into the physics world's gravity, polls the
 * particle total every half second, derives the empty and full flags from that total, and starts
 * or stops every spawner through isPour. Every OnEnable subscription goes into one
 * CompositeDisposable. OnDisable stops the pour, clears that disposable, then destroys the
 * particles inside cleanFixture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

//Контроллер жидкости
public class LiquidController : MonoBehaviour {

	//Основные параметры
	[Header("Ресурсы Объекты")]
	public LPManager lpManager;
	public List<LPParticleSpawner> particleSpawnerL;
	public LPFixture cleanFixture;
	[Header("Параметры")]
	public Vector3ReactiveProperty accelerometerV3;
	public Vector2ReactiveProperty worldGravity;
	public IntReactiveProperty currentParticleCount;
	public BoolReactiveProperty isPour;
	public BoolReactiveProperty isEmpty;
	public BoolReactiveProperty isFull;
	CompositeDisposable dis;
	[Header("Настройки")]
	public bool isAccelerometer = true;
	public int maxParticle = 500;

	//Инициализация
	void OnEnable() {
		dis = new CompositeDisposable();
		
		//Задаём гравитацию в мире
		isAccelerometer = true;
		if (isAccelerometer) {
			worldGravity.Value = lpManager.Gravity;
			Observable.Interval(TimeSpan.FromSeconds(0.1f))
				.Subscribe(_ => {
					// A reading with x or y exactly zero is ignored; otherwise tilt (0.5, -1)
					// becomes gravity (5, -10).
					if (accelerometerV3.Value.x != 0 && accelerometerV3.Value.y != 0) {
						worldGravity.Value = new Vector2(accelerometerV3.Value.x, accelerometerV3.Value.y) * 10;
					}
				})
				.AddTo(dis);
			Observable.EveryUpdate()
				.Buffer(3)
				.Subscribe(_ => {
					accelerometerV3.Value = Input.acceleration;
				})
				.AddTo(dis);
		} else {
			worldGravity.Value = lpManager.Gravity;
		}
		
		// The current gravity is pushed to the native world on subscribe and on every change.
		worldGravity.Subscribe(v2 => {
			LPAPIWorld.SetWorldGravity(lpManager.GetPtr(),v2.x,v2.y);
		})
			.AddTo(dis);

		//кол-во частиц
		Observable.Interval(TimeSpan.FromSeconds(0.5f))
			.Subscribe(_ => {
				if (lpManager.ParticleSystems.Length == 0) {
					return;
				}
				//Кол-во частиц на сцене
				int particleCount = 0;
				foreach (LPParticleSystem particleSystem in lpManager.ParticleSystems) {
					particleCount += particleSystem.Particles.Count;
				}
				currentParticleCount.Value = particleCount;

			})
			.AddTo(dis);
		//запуск и остановка налива
		isPour.Subscribe(b => {
			if (b) {
				foreach (LPParticleSpawner particleSpawner in particleSpawnerL) {
					particleSpawner.StartSpawning();
				}
			} else {
				foreach (LPParticleSpawner particleSpawner in particleSpawnerL) {
					particleSpawner.StopSpawning();
				}
			}
		})
			.AddTo(dis);

		// Stops pouring as soon as the count reaches maxParticle.
		currentParticleCount
			.Where(x => x >= maxParticle)
			.Subscribe(x => {
				isPour.Value = false;
			})
			.AddTo(dis);

		currentParticleCount
			.Subscribe(x => {
				// With maxParticle 500, empty means at most 25 particles and full means at least
				// 450.
				isEmpty.Value = x <= maxParticle * 0.05f;
				isFull.Value = x >= maxParticle * 0.90f;
			})
			.AddTo(dis);
	}

	//Нажатие на бутылку
	public void OnPour() {
		// Pouring starts only from an empty state; the 5 s stop timer lives in dis, so disabling
		// cancels it.
		if (!isPour.Value && isEmpty.Value) {
			isPour.Value = true;
			Observable.Timer(TimeSpan.FromSeconds(5))
				.Subscribe(_ => {
					isPour.Value = false;
				})
				.AddTo(dis);
		}
	}

	//Уничтожить частицы
	void CleanParticle() {
		// Clears only the first particle system, placing the shape at this object's position and
		// at its z rotation converted to radians.
		LPAPIParticleSystems.DestroyParticlesInShape(lpManager.ParticleSystems[0].GetPtr(), cleanFixture.GetShape(),transform.position.x, transform.position.y, (float)(Math.PI/ 180 * transform.rotation.eulerAngles.z), false);
	}

	//Выключена
	void OnDisable() {
		isPour.Value = false;
		dis.Clear();
		CleanParticle();
	}
	
}
