// The prefabs and materials the dungeon scene and the game's code load: level pieces for
// GenerateLevel, the enemies and bosses the worlds data names, arrows, chests, the enemy life bar.
// Placeholders stand in for art and sound.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Registers materials and prefabs inside the scope EngineHost.Assets returns, which the using
    /// block disposes once registration ends; BuildDungeon's Prefab lookups depend on the Prefabs/
    /// names made here.
    /// </summary>
    static void RegisterPrefabs()
    {
        using (EngineHost.Assets())
        {
            Material map = Mat("map");
            // Spawn points find their cleared-map material under the key EnemySpawnPoint defines.
            EngineHost.RegisterAsset(EnemySpawnPoint.ALTERNATE_MATERIAL, Mat("map cleared"));
            EngineHost.RegisterAsset("Artwork/dungeon/Materials/atlas", Mat("atlas"));
            EngineHost.RegisterAsset("Artwork/dungeon/Materials/atlas_transparent", Mat("atlas transparent"));

            // Room arguments read up, down, left, right, enemy count, then enemy groups, so room0
            // opens up and down and spawns 2 enemies from groups 0 and 1; the true flag also gives
            // room0 and room2 a health potion.
            Register(Room("room0", map, true, true, false, false, 2, 0, 1), true);
            Register(Room("room1", map, true, true, false, false, 3, 0, 2), false);
            Register(Room("room2", map, false, true, true, true, 2, 1, 3), true);
            Register(Room("room3", map, false, true, true, true, 3, 0, 4), false);
            // Corridors and turns are 10-unit pieces; each flag that is set adds a connection
            // point on that side.
            Register(Piece("corridorH", false, false, true, true));
            Register(Piece("corridorV0", true, true, false, false));
            GameObject fenced = Piece("corridorV1", true, true, false, false);
            GameObject fence = Obj("Fence", fenced, 2, 0, 0);
            Mesh(fence, Mat("fence"));
            Add<FenceTextureOffset>(fence);
            Register(fenced);
            // turnL0 and turnL2 have the same up and left connections, as turnR1 and turnR2 share
            // down and right.
            Register(Piece("turnU0", true, false, true, false));
            Register(Piece("turnU1", true, false, false, true));
            Register(Piece("turnD0", false, true, true, false));
            Register(Piece("turnD1", false, true, false, true));
            Register(Piece("turnL0", true, false, true, false));
            Register(Piece("turnL1", false, true, true, false));
            Register(Piece("turnL2", true, false, true, false));
            Register(Piece("turnR0", true, false, false, true));
            Register(Piece("turnR1", false, true, false, true));
            Register(Piece("turnR2", false, true, false, true));

            Register(Enemy("skeleton", ENEMY_TYPE.SKELETON, ENEMY_BEHAVIOUR_TYPE.NORMAL, 40, 8, 1));
            Register(Enemy("skeleton_offensive", ENEMY_TYPE.SKELETON, ENEMY_BEHAVIOUR_TYPE.OFENSIVE, 40, 10, 1));
            Register(Enemy("skeleton_defensive", ENEMY_TYPE.SKELETON, ENEMY_BEHAVIOUR_TYPE.DEFENSIVE, 50, 8, 2));
            Register(Enemy("goblin_archer", ENEMY_TYPE.GOBLIN_ARCHER, ENEMY_BEHAVIOUR_TYPE.NORMAL, 30, 6, 0));
            Register(Enemy("dragon_red", ENEMY_TYPE.DRAGON, ENEMY_BEHAVIOUR_TYPE.NORMAL, 60, 10, 2));
            // ogre_boss has the SKELETON type, so Enemy builds it as a melee enemy; dragon_boss is
            // ranged.
            Register(Enemy("ogre_boss", ENEMY_TYPE.SKELETON, ENEMY_BEHAVIOUR_TYPE.NORMAL, 200, 15, 3));
            Register(Enemy("dragon_boss", ENEMY_TYPE.DRAGON, ENEMY_BEHAVIOUR_TYPE.NORMAL, 160, 12, 3));

            Register(Arrow());
            Register(Chest("chest", PickupType.Gold));
            Register(Chest("chest_Boss", PickupType.Gem));
            // A life bar prefab: the bar texture sits on the root and the background texture on a
            // child.
            GameObject lifeBar = Obj("EnemyLifeBar");
            EnemyLifeBar bar = Add<EnemyLifeBar>(lifeBar);
            bar.lifeBar = Add<GUITexture>(lifeBar);
            bar.backgroundBar = Add<GUITexture>(Obj("Background", lifeBar));
            Register(lifeBar);
            Register(Obj("SparkleCollected"));
        }
    }

    /// <summary>
    /// The key matches the path Scenes.Prefab loads from; the potion is added before registering,
    /// so it becomes part of the registered prefab.
    /// </summary>
    static void Register(GameObject prefab, bool healthPickup = false)
    {
        if (healthPickup) HealthPickup(prefab);
        EngineHost.RegisterAsset("Prefabs/" + prefab.name, prefab);
    }

    // A level piece 10 units across (rooms 20) with its connection points and a way point in it.
    static GameObject Piece(string name, bool up, bool down, bool left, bool right, float half = 5)
    {
        GameObject piece = Obj(name);
        if (up) Obj("_connectionUp", piece, 0, 0, half);
        if (down) Obj("_connectionDown", piece, 0, 0, -half);
        if (left) Obj("_connectionLeft", piece, -half, 0, 0);
        if (right) Obj("_connectionRight", piece, half, 0, 0);
        // Every piece gets a waypoint trigger of radius 2 at its centre.
        GameObject way = Obj("WayPoint", piece);
        way.tag = "LogicCollider";
        Sphere(way, 2, true, 1);
        Add<WayPoint>(way);
        return piece;
    }

    /// <summary>
    /// A 20-unit piece with a spawn trigger, a pillar at x -6 carrying a trigger and
    /// CheckPlayerBehind, and a torch in the corner at (8, 2, 8) whose sprite animator starts
    /// active with sharedMaterial off.
    /// </summary>
    static GameObject Room(string name, Material map, bool up, bool down, bool left, bool right, int enemies, params int[] types)
    {
        GameObject room = Piece(name, up, down, left, right, 10);
        RoomSpawn(room, map, enemies, types);
        GameObject pillar = Obj("Pillar", room, -6, 0, 0);
        Sphere(pillar, 2, true, 1);
        Mesh(Obj("PillarTop", pillar, 0, 3, 0), Mat("pillar"));
        Add<CheckPlayerBehind>(pillar);
        GameObject torch = Obj("Torch", room, 8, 2, 8);
        Mesh(torch, Mat("torch"));
        SimpleSpriteAnimator flame = Add<SimpleSpriteAnimator>(torch);
        flame.isActive = true;
        flame.sharedMaterial = false;
        return room;
    }

    // A room's spawn trigger with its "_map" beside it; types are the enemy groups (0 to 4).
    static void RoomSpawn(GameObject room, Material map, int enemies, params int[] types)
    {
        GameObject spawn = Obj("spawn", room);
        spawn.tag = "LogicCollider";
        Sphere(spawn, 8, true, 1);
        EnemySpawnPoint point = Add<EnemySpawnPoint>(spawn);
        point.enemyQt = enemies;
        // Two spawn points, at (-5, 0, 5) and (5, 0, 5), both on the up side of the room's centre.
        point.spawnPoints = new[] { Obj("spawnA", room, -5, 0, 5), Obj("spawnB", room, 5, 0, 5) };
        // Each group number sets its flag by OR, so types {0, 3} set enemyType1 and enemyType4. A
        // repeated number changes nothing, a number outside 0 to 4 sets no flag, and no types
        // leave all five flags false.
        foreach (int t in types)
        {
            point.enemyType1 |= t == 0; point.enemyType2 |= t == 1; point.enemyType3 |= t == 2;
            point.enemyType4 |= t == 3; point.enemyType5 |= t == 4;
        }
        Mesh(Obj("_map", room), map);
    }

    static void HealthPickup(GameObject room)
    {
        GameObject potion = Obj("HealthPotion", room, 3, 2, -3);
        Add<ParticleEmitter>(potion);
        Sphere(potion, 0.75f, true);
        // A kinematic body, so physics doesn't push the potion; DroppableMover gets layer mask 1,
        // which selects the first layer only.
        Add<Rigidbody>(potion).isKinematic = true;
        Add<DroppableMover>(potion).collisionMask = 1;
        Pickup pickup = Add<Pickup>(potion);
        pickup.pickupType = PickupType.Health;
        // A health pickup with amount 25, which plays its effect at the FxPos child.
        pickup.m_amount = 25;
        pickup.pickupParticlesFxPos = Obj("FxPos", potion);
        pickup.meshRenderer = Mesh(potion, Mat("potion"));
    }

    static GameObject Chest(string name, PickupType type)
    {
        GameObject chest = Obj(name);
        // Unlike the potion, a chest's body isn't kinematic, so physics can move it.
        Add<Rigidbody>(chest);
        Sphere(chest, 0.5f, true, 0.5f);
        Pickup pickup = Add<Pickup>(chest);
        pickup.pickupType = type;
        pickup.sound = Sound("coins");
        pickup.pickupParticlesFxPos = Obj("FxPos", chest, 0, 1, 0);
        pickup.meshRenderer = Mesh(Obj("ChestMesh", chest), Mat("chest"));
        return chest;
    }

    static GameObject Arrow()
    {
        GameObject arrow = Obj("arrow");
        Arrow a = Add<Arrow>(arrow);
        Add<AudioSource>(arrow);
        Sphere(arrow, 0.3f, true);
        Rigidbody body = Add<Rigidbody>(arrow);
        // Kinematic and without gravity, so the body doesn't move the arrow by physics.
        body.isKinematic = true;
        body.useGravity = false;
        // Part adds a child with a ParticleSystem: one core and sparks pair, plus a pair for each
        // of four dragon colours.
        GameObject Part(string name) { GameObject go = Obj(name, arrow); Add<ParticleSystem>(go); return go; }
        a.core = Part("Core");
        a.sparks = Part("Sparks");
        a.dragonCoreR = Part("DragonCoreR"); a.dragonSparksR = Part("DragonSparksR");
        a.dragonCoreG = Part("DragonCoreG"); a.dragonSparksG = Part("DragonSparksG");
        a.dragonCoreB = Part("DragonCoreB"); a.dragonSparksB = Part("DragonSparksB");
        a.dragonCoreY = Part("DragonCoreY"); a.dragonSparksY = Part("DragonSparksY");
        return arrow;
    }

    // An enemy: melee enemies swing their weapon at the player; archers and dragons shoot from afar.
    static GameObject Enemy(string name, ENEMY_TYPE type, ENEMY_BEHAVIOUR_TYPE behaviourType, float health, float damage, float armor)
    {
        // Only skeletons fight in melee; every other type, goblin archers and dragons included, is
        // ranged.
        bool ranged = type != ENEMY_TYPE.SKELETON;
        GameObject enemy = Obj(name);
        enemy.tag = "Enemy";
        CharacterController body = Add<CharacterController>(enemy);
        body.center = new Vector3(0, 1, 0);
        Add<AudioSource>(enemy);
        Animation anim = Clips(enemy, ("idle1", 1, WrapMode.Loop), ("walk", 1, WrapMode.Loop), ("run", 1, WrapMode.Loop),
            ("hit1", 0.5f, WrapMode.Default), ("death1", 1, WrapMode.Default));
        // A swing brings the weapon forward at 2.4 units a second, so that it reaches a player from
        // 1 to 1.3 units away in the attack's hit window and misses one the shield pushed back.
        // enemy01 drops every change of state while its swing's ATTACK_IDLE lasts (attackTime: the
        // 1 s swing less 0.21 s), and it swings again the next frame at a player in reach; so the
        // swing's FinishedAttack event comes in the frame ATTACK_IDLE ends, 0.81 s into the swing.
        foreach (string swing in new[] { "attack1", "attack2", "attack3" })
        {
            // Ranged attack clips are 1.5 s long with no keys; melee ones move Weapon 2.4 units
            // along z, from -0.96 to 1.44.
            AnimationClip clip = ranged ? new AnimationClip(1.5f)
                : new AnimationClip(1.5f, "Weapon", new Vector3(0, 0.6f, -0.96f), new Vector3(0, 0.6f, 1.44f));
            // 1.2125 s is 0.81 of the 1.5 s clip, the point 0.81 s into the 1 s swing described
            // above.
            clip.AddEvent(new AnimationEvent { time = 1.2125f, functionName = "FinishedAttack" });
            AddClip(anim, swing, clip, WrapMode.Once);
        }

        EnemyConfig conf = Add<EnemyConfig>(enemy);
        conf.health = health;
        conf.damage = damage;
        conf.armor = armor;
        conf.attackSpeed = 1.5f;
        conf.attackDelay = -0.21f;
        conf.hitAnimationOnEveryHit = false;
        EnemyBehaviour behaviour = Add<EnemyBehaviour>(enemy);
        behaviour.behaviourType = behaviourType;
        behaviour.speed = 3;
        behaviour.fleeSpeed = 4;
        behaviour.fleeTimer = 1;
        behaviour.idleTime = 1;

        // Enemies stand 0.4 above the ground, so the weapon is at the player's height.
        GameObject weapon = Obj("Weapon", enemy, 0, 0.6f, -0.96f);
        weapon.tag = "LogicCollider";
        // A trigger of radius 0.4 that deals the enemy's own damage value.
        Sphere(weapon, 0.4f, true);
        Add<EnemyWeaponCollision>(weapon).damage = damage;

        enemy01 e = Add<enemy01>(enemy);
        e.enemyType = type;
        e.myAnimation = anim;
        e.mainMat = Mat(name);
        e.mainHitMat = Mat(name + " hit");
        e.mainRenderer = Mesh(Obj("Body", enemy), e.mainMat);
        // Empty arrays rather than null, so the enemy has no extra renderers or materials.
        e.extraRenderers = new Renderer[0];
        e.extraMats = new Material[0];
        e.extraHitMats = new Material[0];
        // One sound delay per swing, three swings in all.
        e.attacksSoundDelay = new float[] { 0, 0, 0 };
        e.audioWeapon = Sound("enemy swing");
        e.audioWeaponHit = Sound("arrow hit");
        e.audioDeath = Sound("enemy death");
        e.visionRadius = 12;
        e.attackRotateSpeed = 180;
        // A spawned enemy faces away from the player and turns to it, so no bearing is left
        // unturned.
        e.attackTargetAngleMin = e.attackTargetAngleMax = 181;
        e.launchPoint = new LaunchPoint();
        e.projectileLaunchPoint = Obj("LaunchPoint", enemy, 0, 1.2f, 1).transform;
        // Melee reach is 1.3; ranged types replace it with 8 below.
        e.attackDistance = 1.3f;
        // The blow counts from 0.4 s to 0.6 s into the swing.
        e.halfAttackTime = 0.6f;
        if (ranged)
        {
            e.attackDistance = 8;
            // Dragons shoot as RED_DRAGON and all other ranged types shoot as ARROW.
            e.damInfoAttackType = type == ENEMY_TYPE.DRAGON ? DamageInfo.ATTACK_TYPE.RED_DRAGON : DamageInfo.ATTACK_TYPE.ARROW;
        }
        return enemy;
    }
}
