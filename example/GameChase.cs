using UnityEngine;

// "3. Game": the hyper chase. Routes are relative to the camera, which stage 1 centres on Santa.
public static partial class GameScene
{
    static void BuildChase()
    {
        HyperChase chase = Root("HyperChase").AddComponent<HyperChase>();
        chase.cameraMoveSpeed = 10f;
        chase.santaThresholdHorizontalSpeed = 20f;
        chase.santaMaxHorizontalSpeed = 30f;
        chase.santaHorizontalAcceleration = 0.25f;
        chase.fighterJetMoveSpeed = 3f;
        chase.firstQTEnum = 1;
        chase.rotationSpeed = 20f;
        chase.skipButton = skipButton;

        // the dark sky that fades in with speed, carrying the first strip of stars
        GameObject back = Prefab("HyperBack");
        Sprite(back, "HyperBack").color = new Color(1f, 1f, 1f, 0f);
        GameObject stars = Child("Stars", back.transform);
        Child("End", stars.transform, 10f, 0f);
        Sprite(Child("StarsSprite", stars.transform), "Stars");
        stars.AddComponent<StarsController>().prefab = stars;
        chase.back = back;

        // the jet: child 0 its body, 1 the missile (child 0 its flash), 2 and 3 the damaged parts
        GameObject jet = Prefab("FighterJet");
        Sprite(jet, "FighterJet");
        jet.AddComponent<Animator>();
        Child("JetBody", jet.transform);
        GameObject missile = Child("Missile", jet.transform, 1f, -0.3f);
        Sprite(missile, "Missile");
        missile.AddComponent<Animator>();
        Child("Flash", missile.transform).SetActive(false);
        Child("JetDamagedFront", jet.transform).SetActive(false);
        Child("JetDamagedBack", jet.transform).SetActive(false);
        chase.fighterJet = jet;

        // first QTE: the missile; Santa stands 4 right of the camera, the jet 1 left
        chase.idleFirst = new[] { Set("Idle", 100f, 0f, Fly(1f, 4f, 0.4f, 4f, -0.4f), Fly(1f, -1f, -1f, -1f, -0.6f), Fly(1f, 0f, 0f)) };
        chase.evasionSanta = new[] { Set("Evasion", 1.5f, 0f, Fly(3f, 4f, 2f, 5f, 0f), Fly(1f, -1f, -1f), Fly(10f, 4f, -1f, 14f, -1f)) };
        HyperChase.AnimationSet hit = Set("Hit", 3f, 0f, Fly(0.5f, 4f, 0f), Fly(1f, -1f, -1f), Fly(6f, 4f, 0f));
        hit.missleExplodeTime = 0.6f;
        chase.hitSanta = new[] { hit };
        // second QTE: Santa 4 left of the camera, the jet ahead of him
        chase.idleSecond = new[] { Set("Idle", 100f, 0f, Fly(1f, -4f, 0.4f, -4f, -0.4f), Fly(1f, -1.5f, -1f, -1.5f, -0.6f), Fly(1f, 0f, 0f)) };
        HyperChase.AnimationSet shoot = Set("Shoot", 2f, 0f, Fly(1f, -3f, -0.5f), Fly(2f, -1.5f, -4f), Fly(1f, 0f, 0f));
        shoot.santaStartShoot = 0.2f;
        shoot.santaEndShoot = 1.2f;
        shoot.jetDamageTime = 0.8f;
        chase.hitJet = new[] { shoot };
        chase.evasionJet = new[] { Set("Escape", 2f, 0f, Fly(1f, -4f, 0f), Fly(8f, 14f, 2f), Fly(1f, 0f, 0f)) };

        // the moon scene, far above the lanes
        chase.moonSceneCameraAnchor = Root("MoonCameraAnchor", 3.3f, 60f);
        chase.moonSceneLoopAnchor = Root("MoonLoopAnchor", 2.3f, 59f);
        GameObject moon = Root("Moon", 6f, 62f);
        Sprite(moon, "Moon");
        moon.AddComponent<moonScript>();
        chase.moon = moon;
    }

    static HyperChase.AnimationSet Set(string name, float endTime, float santaMoveDelay,
        FlyingEnemy.FlyingEnemyBehaviourSettings santa, FlyingEnemy.FlyingEnemyBehaviourSettings jet, FlyingEnemy.FlyingEnemyBehaviourSettings missile)
    {
        return new HyperChase.AnimationSet
        {
            name = name, endTime = endTime, santaMoveDelay = santaMoveDelay,
            santaAnimation = santa, fighterJetAnimation = jet, missleAnimation = missile,
        };
    }

    static FlyingEnemy.FlyingEnemyBehaviourSettings Fly(float speed, params float[] route)
    {
        return new FlyingEnemy.FlyingEnemyBehaviourSettings { route = Route(route), speed = speed, nodeRadius = 0.2f };
    }
}
