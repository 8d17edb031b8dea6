/*
 * Lays out the course one segment per Create call: while State() is true it picks a segment kind,
 * spawns pooled elements at the shared cursor position, then moves the cursor down in y and
 * forward in z by that segment's length, so each piece starts where the last one ended. Reset must
 * run first to zero the cursor and counters, snapshot the level and scatter decorations behind the
 * start. The first call lays the begin tunnel. Later calls use weighted tables keyed on level,
 * game type and the previous segment kind, and near the level distance two finish plates are
 * added. CreateDecoration then fills the roadside up to the cursor.
 */
using System;
using UnityEngine;
using Velsavel.Entities;
using DG.Tweening;
using Velsavel.Application.Entities;

namespace Velsavel.Application.Generators
{
    public class Plate : Components
    {
        /// <summary>
        /// Inspector-set sizes, gaps and decoration counts read by the plate and decoration
        /// builders.
        /// </summary>
        [Header("Component settings")]
        public Settings settings;

        /// <summary>
        /// Count of pieces placed since Reset. Zero makes the next Create emit the begin tunnel.
        /// Speeds rise with it, capped at 100, and moving pieces only appear once it passes 20.
        /// </summary>
        protected int index;

        /// <summary>
        /// Cool-down for gaps. Create post-decrements it on every call once index passes 10, and a
        /// gap is possible only when the value before decrementing is below zero. After a gap it is
        /// set to 10, so the checks see 10 down to 0 (eleven calls) before the next gap can be
        /// rolled.
        /// </summary>
        protected int dropIndex;
      
        protected int decorationsIndex;

        protected bool decorations;
        /// <summary>
        /// Set once the finish plates are placed, so they are emitted only once per Reset.
        /// </summary>
        protected bool finish;

        /// <summary>
        /// Z up to which roadside decorations have been placed; CreateDecoration fills from here
        /// up to the cursor in steps of 28.
        /// </summary>
        float decorationsPosZ;

        /// <summary>
        /// True for the current Create when this segment ends in a gap: CreatePlate then skips
        /// trampolines, boosts and the sideways shift, and the cursor drops an extra 100–300
        /// afterwards.
        /// </summary>
        bool drop;
        /// <summary>
        /// Set by roller and thin-slope pieces, and cleared by Create when it reads the flag, so
        /// only the segment right after one uses the post-thin table.
        /// </summary>
        bool isLastThin;
        /// <summary>
        /// Set by the tunnel and begin pieces and consumed like isLastThin, so it selects the
        /// post-tunnel table for exactly one following segment.
        /// </summary>
        bool isLastTunnel;
        /// <summary>
        /// Picks the second set of segment weights in Create and lets thin slopes turn into rollers
        /// below level 5.
        /// </summary>
        bool isNewPlant;
        /// <summary>
        /// Level read once at Reset. Some checks use this snapshot while others read
        /// controller.counter.values.level live each time.
        /// </summary>
        int lv;

        public override void Reset()
        {
            base.Reset();
            this.finish = false;
            this.index = 0;

            drop = false;
            isLastThin = false;
            isLastTunnel = false;

            // The cursor starts at the origin, and every builder advances it from here.
            position.x = 0;
            position.y = 0;
            position.z = 0;

            decorationsPosZ = 0;

            // lv 10以上换树木植物
            lv = controller.counter.values.level;

            // Endless runs always use the second weight tables, whatever the level.
            if (controller.counter.values.level >= 10 || controller.counter.gameType == BcData.GameType.ENDLESS)
            {
                isNewPlant = true;
            }
            else
            {
                isNewPlant = false;
            }

            // Nine rows, 28 apart and on both sides, placed at negative z so the area behind and
            // around the start is already decorated. CreateDecoration then covers positive z
            // starting from decorationsPosZ = 0.
            this.decorationsIndex = 1;
            for (int i = 1; i < 10; i++)
            {
                for (int k = 0; k < 2; k++)
                {
                    // The loop bound calls Math.Random again on every test, so the item count is
                    // not one fixed draw per row side.
                    for (int j = 0; j < Math.Random(settings.decoration.minCount, settings.decoration.maxCount); j++)
                    {
                        Node n = controller.elements.decoration1.Create();
                        // x is -(space1 + j·space2) on the left (k = 0) and mirrored on the right.
                        // For i = 1 the row sits near z = 22 - 28 = -6, and for i = 9 near -230,
                        // each jittered by up to ±15.
                        n.SetPosition((settings.decoration.space1 + j * settings.decoration.space2) * (k != 0 ? 1 : -1), -50, 22 - 28 * i + Math.Random(-15, 15));
                    }
                }
            }
        }

        // 创建一段隧道
        void CreateTunnel()
        {
            this.index++;
            // Small forward offset before the tunnel is placed. The larger advance comes after it.
            position.z += 5;
            // x is drawn around ±5. Subtracting it when the cursor is right of centre and adding
            // it otherwise adds a random sideways step whose direction depends on the sign drawn.
            float x = Math.Random(0, 10) - 5;
            if (position.x > 0)
            {
                position.x -= x;
            }
            else
            {
                position.x += x;
            }

            // Tunnels alone may sit out to ±11. Plates clamp the cursor tighter when they are
            // built.
            if (position.x > 11)
            {
                position.x = 11;
            }
            else if (position.x < -11)
            {
                position.x = -11;
            }

            Tunnel tunnel = (Tunnel)controller.elements.tunnels.Create();
            tunnel.SetPosition(position.x, position.y, position.z);

            // 补一个金币
            if (Math.Probably(50))
            {
                // Coins are parented to the tunnel, so their positions are local to it.
                int n = Math.Random(1, 8);
                // Integer division: n = 7 gives 8, not 8.57. The coins then step 8 down and 8
                // forward each, starting 15 below the tunnel origin.
                float dis = 60 / n;

                for (int i = 0; i < n; i++)
                {
                    Node coin = controller.elements.coin.Create();
                    coin.SetParent(tunnel, false);
                    coin.SetRotationX(45);
                    coin.SetPosition(Math.Random(0, 3), -dis * i - 15, dis * i);
                    coin.SetScale(2);
                }
            }

            // A tunnel advances the cursor 120 down and 80 forward in all, counting the earlier
            // +5.
            position.y -= 120;
            position.z += 75;
            this.isLastTunnel = true;
        }

        // 创建一个溜冰场
        void CreateRoller()
        {
            // Set before building so the next Create uses the post-thin table.
            this.isLastThin = true;

            this.index++;

            float step;
            // index was just incremented, so the very first indexed piece keeps the cursor x
            // unchanged.
            if (this.index > 1)
            {
                step = Math.Random(0, 8) - 4;

                if (position.x > 0)
                {
                    position.x -= step;
                }
                else
                {
                    position.x += step;
                }
            }

            Roller roller = (Roller)controller.elements.roller.Create();
            roller.SetPosition(position.x, position.y, position.z);
            // Speed grows 0.3 per index up to index 100. For example, index 40 gives 55 + 12 = 67.
            roller.SetSpeed(55 + Math.Min(index, 100) * 0.3);

            position.y -= 100;
            position.z += 170;
        }

        // 创建一个栏杆长板
        void CreateThinSlope()
        {
            // Below snapshot level 3, thin slopes are replaced by ordinary plates, and the thin
            // flag is not set.
            if (this.lv < 3)
            {
                this.CreatePlate();
            }
            else
            {
                // With a 20% roll the piece becomes a roller. It returns right away because
                // CreateRoller already advances index and the cursor.
                if ((this.isNewPlant || lv >= 5) && Math.Probably(20))
                {
                    this.CreateRoller();
                    return;
                }

                this.isLastThin = true;

                this.index++;

                float step;
                if (this.index > 1)
                {
                    step = Math.Random(0, 8) - 4;

                    if (position.x > 0)
                    {
                        position.x -= step;
                    }
                    else
                    {
                        position.x += step;
                    }
                }

                Slope slope = null;
                // Levels up to 6 always get the wide slope, and higher levels get it on a 40%
                // roll. Otherwise the narrower variant is used.
                if (controller.counter.values.level <= 6 || Math.Probably(40))
                {
                    slope = (Slope)controller.elements.thinSlope.Create();
                    slope.SetPosition(position.x, position.y, position.z);
                    // Width shrinks 0.02 per level with a floor of 0.6. Level 5 gives 0.92, and
                    // level 21 and above give 0.6.
                    float scx = Mathf.Max(0.6f, 1.02f - controller.counter.values.level * 0.02f);
                    slope.meshRender.transform.localScale = new Vector3(scx, 1, 1);
                }
                else
                {
                    slope = (Slope)controller.elements.thinSlopeS.Create();
                    // The narrow variant is placed at half the cursor x, pulling it toward centre,
                    // while the cursor itself stays where it was.
                    slope.SetPosition(position.x / 2, position.y, position.z);
                }
                // The advance comes from the spawned slope's own length: 1.2·leng down and leng
                // forward.
                position.y -= slope.leng * 1.2f;
                position.z += slope.leng;
            }
        }

        // 创建一个开始赛道
        void CreateBegin()
        {
            // Only reached when index is 0, so index becomes 1 and the next call takes the normal
            // branch.
            this.index++;
            BeginTunnel element = (BeginTunnel)controller.elements.begin.Create();
            element.SetPosition(position.x, position.y, position.z);

            position.y -= 120;
            position.z += 70;
            this.isLastTunnel = true;
        }

        // 创建一个跳板
        void CreateFinish()
        {
            // The finish is centred. Create calls this twice in a row, so the second plate sits 50
            // below and 120 ahead of the first.
            position.x = 0;
            this.index++;
            FinishPlate plate = (FinishPlate)controller.elements.finishPlate.Create();
            // x and z are fixed at 10, and only the height comes from settings.
            plate.SetScale(10, settings.plate.size.y, 10);
            plate.SetPosition(position.x, position.y, position.z);
            plate.SetIndex(this.index);
            plate.SetSpeed(5);

            position.y -= 50;
            position.z += 120;
        }

        // 创建一个跳板
        void CreatePlate()
        {
            // Plate runs clamp the cursor to x between -4.5 and 5 before starting.
            if (position.x > 5)
            {
                position.x = 5;
            }

            if (position.x < -4.5f)
            {
                position.x = -4.5f;
            }

            // count is the number of plates in one row, and block is the number of rows separated
            // by the settings.plate.space gap.
            int count = 1;
            int block = 1;

            this.index++;
            // Early pieces get short rows, and only 2-plate rows may repeat in several blocks.
            // From index 10 on, runs are a single block of 3–4 plates.
            if (this.index < 10)
            {
                count = Math.Random(1, 2);
                switch (count)
                {
                    case 1:
                        block = 1;
                        break;
                    case 2:
                        block = Math.Random(1, 3);
                        break;
                }
            }
            else
            {
                count = Math.Random(3, 4);
                block = 1;
            }

            // A run that is the first indexed piece always gets one block of three plates.
            if (this.index == 1)
            {
                block = 1;
                count = 3;
            }

            bool running = false;
            // Moving plates start only at snapshot level 10 or above past index 20, with a chance
            // of 10 + 3·lv: 40 at level 10 and 70 at level 20.
            if (this.lv >= 10 && this.index > 20)
            {
                running = Math.Probably(10 + this.lv * 3);
            }

            // Direction (m), tween time (t) and travel width are drawn once per run and shared by
            // all its moving plates.
            int m = Math.Random(0, 1);
            float t = Math.Random(1.0, 2.0);
            int width = Math.Random(5, 10);

            // Fraction of plate width used for the sideways cursor shift after the last plate,
            // between 0.5 and 1.0.
            float step = Math.Random(0.5, 1.0);

            bool hasBoost = false;

            // Drawn once per run, so every later plate in a 4-plate row gets a coin line on the
            // same roll.
            bool down = Math.Probably(20);

            // Moving runs use plates 4–6 wide, and static runs use 6. y and z are the per-plate
            // cursor steps, 10× and 12× the configured size.
            for (int n = 0; n < block; n++)
            {
                // 每层下降的距离
                Vector3 size = new Vector3(running ? Math.Random(4, 6) : 6, settings.plate.size.y * 10, settings.plate.size.z * 12);

                for (int i = 0; i < count; i++)
                {
                    if (settings.plate.active == true)
                    {
                        Velsavel.Application.Entities.Plate plate = (Velsavel.Application.Entities.Plate)controller.elements.plate.Create();
                        // Scale x is size.x/6, so a width of 6 gives scale 1.
                        plate.SetScale((1f / 6) * size.x, settings.plate.size.y, settings.plate.size.z);
                        plate.SetPosition(position.x, position.y, position.z);
                        plate.SetIndex(this.index);

                        if (running)
                        {
                            // A moving plate tweens t seconds toward width units left (m = 0) or
                            // right (m = 1), then back, and loops. Both ends go through Math.Range
                            // with bounds ±space.x.
                            switch (m)
                            {
                                case 0:
                                    plate.SetPositionX(Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x));
                                    plate.Sequence(plate.Move(t, Math.Range(position.x - width, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                        plate.Move(t, Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                        plate.Loops());
                                    break;
                                case 1:
                                    plate.SetPositionX(Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x));
                                    plate.Sequence(plate.Move(t, Math.Range(position.x + width, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                       plate.Move(t, Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                       plate.Loops());
                                    break;
                            }
                        }

                        // Only the first plate of each row is set up here: colliders for the whole
                        // row and the row speed. The other plates get no colliders and carry the
                        // pickups.
                        if (i == 0)
                        {
                            plate.EnableColliders(count);

                            // Longer rows start faster, with +0.3 or +0.2 per index up to 100. For
                            // example, count 3 at index 30 gives 55 + 6 = 61.
                            switch (count)
                            {
                                case 1:
                                    plate.SetSpeed(35 + Math.Min(index, 100) * 0.3);
                                    break;
                                case 2:
                                    plate.SetSpeed(45 + Math.Min(index, 100) * 0.3);
                                    break;
                                case 3:
                                    plate.SetSpeed(55 + Math.Min(index, 100) * 0.2);
                                    break;
                                case 4:
                                    plate.SetSpeed(60 + Math.Min(index, 100) * 0.2);
                                    break;
                            }
                        }
                        else
                        {
                            plate.DisableColliders();
                            // Only 4-plate rows can hold a coin line, and setting hasBoost there
                            // also suppresses trampolines for the rest of the run.
                            if (count == 4)
                            {
                                if (down)
                                {
                                    hasBoost = true;
                                    // This branch only runs for i ≥ 1, so g and f are always 0. e
                                    // is 8 on the last plate only, giving j = 0, 4, 8, 12 (four
                                    // coins) on middle plates and j = 0, 4 (two coins) on the
                                    // last.
                                    int g = i == 0 ? 2 : 0;
                                    int f = i == 0 ? 2 : 0;
                                    int e = i == count - 1 ? 8 : 0;
                                    float hs = Math.Random(-0.2, 0.2);

                                    // 补一个金币
                                    for (int j = 0; j < 16 - f * 2 - e; j += 4)
                                    {
                                        Node coin = controller.elements.coin.Create();
                                        coin.SetParent(plate, false);
                                        coin.SetPosition(hs, 0.5f, j + f + g);
                                        // Dividing by the plate's scale cancels the parent
                                        // scaling, so coins keep a scale of 2 on plates of any
                                        // width.
                                        coin.SetScale(2 / (1f / 6 * size.x), 2 / settings.plate.size.y, 2 / settings.plate.size.z);
                                    }
                                }

                            }

                            if (!this.drop && !hasBoost)
                            {
                                // The last plate of the row gets the launcher and moves the cursor
                                // sideways. A single-plate row never reaches this, since its only
                                // plate is i = 0.
                                if (i == count - 1)
                                {
                                    // The first indexed piece always gets a trampoline. Otherwise
                                    // the chance is 40%.
                                    if (index == 1 || Math.Probably(40))
                                    {
                                        plate.trampoline.Create(true);
                                        // Scale and size are set from the plate width, so a 6-wide
                                        // plate gives scale 1/3 and size 3.
                                        plate.trampoline.element.SetScaleX(1 / size.x * 2);
                                        plate.trampoline.element.SetSize(size.x / 2);

                                        // On moving rows, half the trampolines sit at the plate
                                        // origin without a boost. The rest go 15.62 along the
                                        // plate and, on multi-plate rows, may add a boost.
                                        if (running && Math.Probably(50))
                                        {
                                            plate.trampoline.SetPosition(0, 0, 0);
                                        }
                                        else
                                        {
                                            plate.trampoline.SetPosition(0, 0, 15.62f);
                                            if (count > 1)
                                            {
                                                if (index == 1 || Math.Probably(50))
                                                {
                                                    plate.boost.Create(true);
                                                }
                                            }
                                        }
                                    }
                                    else if (Math.Probably(50))
                                    {
                                        // A last plate without a trampoline gets a boost on a 50%
                                        // roll.
                                        plate.boost.Create(true);
                                    }

                                    int dir = Math.Probably(50) ? -1 : 1;
                                    float dis = step;
                                    // The shift is size.x·step. Near the left bound the cursor
                                    // moves right, near the right bound it moves left, and in
                                    // between it goes a random direction. For example, with
                                    // space.x 10, width 6 and step 0.75, x = -7 < -5.5 becomes
                                    // -2.5.
                                    if (this.position.x < -settings.plate.space.x + size.x * dis)
                                    {
                                        this.position.x += size.x * dis;
                                    }
                                    else if (this.position.x > settings.plate.space.x - size.x * dis)
                                    {
                                        this.position.x -= size.x * dis;
                                    }
                                    else
                                    {
                                        this.position.x = Math.Range(this.position.x + size.x * dis * dir, -settings.plate.space.x, settings.plate.space.x);
                                    }
                                }
                                else if (index > 1 && i > 1 && Math.Probably(50))
                                {
                                    // 补一个金币
                                    Node coin = controller.elements.coin.Create();
                                    coin.SetParent(plate, false);
                                    // Coins on middle plates (i > 1, past the first piece) get a
                                    // random local x, normalised by the configured plate width so
                                    // it survives the parent scale.
                                    coin.SetPosition(Math.Random(-settings.plate.size.x / 2 + 1.5, settings.plate.size.x / 2 - 1.5) / settings.plate.size.x, 0.5f, 6);
                                    coin.SetScale(2 / (1f / 6 * size.x), 2 / settings.plate.size.y, 2 / settings.plate.size.z);
                                }
                            }
                        }
                    }

                    // 每增加一层下降一定高度
                    position.y -= size.y;
                    // Each plate advances the cursor by the per-plate step.
                    position.z += size.z;
                }

                // The extra gap between blocks.
                position.y -= settings.plate.space.y;
                position.z += settings.plate.space.z;
            }
        }

        // 创建小圆盘
        void CreateDisk()
        {
            // Below snapshot level 2, a plain plate run is built instead.
            if (this.lv < 2)
            {
                this.CreatePlate();
            }
            else
            {
                // Between 1 and 5 disks are placed. They share one shape type chosen here, and
                // type 3 rolls a shape per disk.
                int n = Math.Random(1, 5);
                int type = 0;

                int l = Math.Random(0, 100);
                // Shape weights come from the live level. Above 6, rolls over 75 mix shapes, over
                // 55 give triangles and over 35 diamonds. Levels 5–6 give diamonds over 70 and
                // triangles over 40. Level 4 gives diamonds over 60. Everything else is a circle.
                if (controller.counter.values.level > 6)
                {
                    if (l > 75)
                    {
                        type = 3;
                    }
                    else if (l > 55)
                    {
                        type = 2;
                    }
                    else if (l > 35)
                    {
                        type = 1;
                    }
                }
                else if (controller.counter.values.level > 4)
                {
                    if (l > 70)
                    {
                        type = 1;
                    }
                    else if (l > 40)
                    {
                        type = 2;
                    }
                }
                else if (controller.counter.values.level > 3)
                {
                    if (l > 60)
                    {
                        type = 1;
                    }
                }

                for (int g = 0; g < n; g++)
                {
                    // index rises twice per disk, once before the sideways step (so the first
                    // piece skips it) and once after, so speed ramps twice as fast on disk runs.
                    this.index++;

                    float step;
                    if (this.index > 1)
                    {
                        step = Math.Random(0, 6) - 3;

                        if (position.x > 0)
                        {
                            position.x -= step;
                        }
                        else
                        {
                            position.x += step;
                        }
                    }

                    this.index++;

                    Disk disk = null;

                    switch (type)
                    {
                        case 0:
                            disk = (Disk)controller.elements.diskCircle.Create();

                            // Only circle runs can move, using the same rules as moving plates but
                            // with direction, time and width drawn per disk.
                            if (this.lv >= 10 && this.index > 20)
                            {
                                bool running = Math.Probably(10 + this.lv * 3);
                                int m = Math.Random(0, 1);
                                float t = Math.Random(1.0, 2.0);
                                int width = Math.Random(5, 10);

                                if (running)
                                {
                                    switch (m)
                                    {
                                        case 0:
                                            disk.SetPositionX(Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x));
                                            disk.Sequence(disk.Move(t, Math.Range(position.x - width, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                                disk.Move(t, Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                                disk.Loops());
                                            break;
                                        case 1:
                                            disk.SetPositionX(Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x));
                                            disk.Sequence(disk.Move(t, Math.Range(position.x + width, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                                disk.Move(t, Math.Range(position.x, -settings.plate.space.x, settings.plate.space.x), position.y, position.z).SetEase(Ease.InOutSine),
                                                                disk.Loops());
                                            break;
                                    }
                                }
                            }
                            break;
                        case 1:
                            disk = (Disk)controller.elements.diskDiamond.Create();
                            break;
                        case 2:
                            disk = (Disk)controller.elements.diskTriangle.Create();
                            break;
                        case 3:
                            // Mixed runs pick per disk: under 40 circle, under 70 diamond,
                            // otherwise triangle.
                            l = Math.Random(0, 100);
                            if (l < 40)
                            {
                                disk = (Disk)controller.elements.diskCircle.Create();
                            }
                            else if (l < 70)
                            {
                                disk = (Disk)controller.elements.diskDiamond.Create();
                            }
                            else
                            {
                                disk = (Disk)controller.elements.diskTriangle.Create();

                            }
                            break;
                    }

                    // Uniform x/z scale between 0.3 and 0.7, which also scales the advance below.
                    float scx = Math.Random(0, 0.4f) + 0.3f;
                    disk.SetScale(scx, 1, scx);
                    disk.SetPosition(position.x, position.y, position.z);
                    disk.SetSpeed(55 + Math.Min(index, 100) * 0.3);

                    // For example, leng 20 and scale 0.5 move the cursor 30 down and 10 forward.
                    position.y -= disk.leng * 3 * scx;
                    position.z += disk.leng * scx;
                }
            }
        }

        // 创建两侧的树木和草坪
        void CreateDecoration()
        {
            if (settings.decoration.active == true)
            {
                // The cursor z is truncated to an int, so rows are added while decorationsPosZ is
                // below that whole number.
                int posZ = (int)position.z;
                while (decorationsPosZ < posZ)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < Math.Random(settings.decoration.minCount, settings.decoration.maxCount); j++)
                        {
                            Node element = controller.elements.decoration1.Create();
                            // Rows sit 100 above the current cursor height. The left side (i = 0)
                            // is mirrored to negative x.
                            element.SetPosition((settings.decoration.space1 + j * settings.decoration.space2) * (i != 0 ? 1 : -1), position.y + 100, decorationsPosZ);
                        }
                    }

                    // For example, from 0 with the cursor at z 75, rows go at 0, 28 and 56,
                    // leaving decorationsPosZ at 84.
                    decorationsPosZ += 28;
                }
            }
        }

        /// <summary>
        /// Does nothing unless State() is true. Each call emits exactly one segment, or two finish
        /// plates, then decorations and any gap.
        /// </summary>
        public override void Create()
        {
            base.Create();

            if (State() == true)
            {
                // The drop is rolled anew every call and only applies to this segment.
                this.drop = false;

                if (index > 10)
                {
                    if (this.dropIndex-- < 0 && Math.Probably(10))
                    {
                        this.drop = true;
                    }
                }

                // The revive offset and a 50 margin bring the finish earlier. For example, with
                // levelDistance 1000 and an offset of 0, it triggers at z ≥ 950. Later calls fall
                // through to the normal tables.
                if (this.finish == false && position.z + 50 + this.controller.counter.values.characterRevivePositionZ >= controller.counter.values.levelDistance)
                {
                    this.finish = true;

                    // 添加一段跳板
                    this.CreateFinish();

                    // 第二段
                    this.CreateFinish();
                }
                else if (this.index == 0)
                {
                    // The begin tunnel is always the first piece after Reset.
                    this.CreateBegin();
                }
                else
                {
                    // Single roll shared by the table chosen below. The thresholds give each
                    // segment kind its approximate percentage.
                    int n = Math.Random(0, 100);

                    if (isNewPlant)  // lv 10以上换树木植物
                    {
                        // Both flags are cleared before choosing, and the builder called may set
                        // one again.
                        if (this.isLastTunnel)
                        {
                            this.isLastTunnel = false;
                            this.isLastThin = false;

                            // After a tunnel: about 20 tunnel, 25 thin slope, 20 disk and 35
                            // plate.
                            if (n < 20)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 45)
                            {
                                this.CreateThinSlope();
                            }
                            else if (n < 65)
                            {
                                this.CreateDisk();
                            }
                            else
                            {
                                this.CreatePlate();
                            }
                        }
                        else if (this.isLastThin)
                        {
                            this.isLastThin = false;

                            if (n < 35)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 50 && controller.counter.values.level > 9)
                            {
                                // Thin follows thin only above level 9. Otherwise rolls 35–49 fall
                                // through to the plate branch, raising plates from 30 to 45.
                                this.CreateThinSlope();
                            }
                            else if (n < 80)
                            {
                                this.CreatePlate();
                            }
                            else
                            {
                                this.CreateDisk();
                            }
                        }
                        else
                        {
                            if (n < 25)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 55)
                            {
                                this.CreateThinSlope();
                            }
                            else if (n < 65)
                            {
                                this.CreateDisk();
                            }
                            else
                            {
                                this.CreatePlate();
                            }
                        }
                    }
                    else
                    {
                        // The classic tables give plates most of the weight and give thin slopes
                        // nothing right after a tunnel.
                        if (this.isLastTunnel)
                        {
                            this.isLastTunnel = false;
                            this.isLastThin = false;

                            if (n < 20)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 80)
                            {
                                this.CreatePlate();
                            }
                            else
                            {
                                this.CreateDisk();
                            }
                        }
                        else if (this.isLastThin)
                        {
                            this.isLastThin = false;

                            if (n < 30)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 50 && controller.counter.values.level > 9)
                            {
                                this.CreateThinSlope();
                            }
                            else if (n < 85)
                            {
                                this.CreatePlate();
                            }
                            else
                            {
                                this.CreateDisk();
                            }
                        }
                        else
                        {
                            if (n < 25)
                            {
                                this.CreateTunnel();
                            }
                            else if (n < 55)
                            {
                                this.CreateThinSlope();
                            }
                            else if (n < 90)
                            {
                                this.CreatePlate();
                            }
                            else
                            {
                                this.CreateDisk();
                            }
                        }
                    }
                }

                // Runs after every segment so the roadside keeps up with the advanced cursor.
                CreateDecoration();

                if (this.drop)
                {
                    // A gap: the next segment starts 100–300 lower, and dropIndex blocks another
                    // gap for the next eleven checks.
                    position.y -= Math.Random(100.0, 300.0);
                    this.dropIndex = 10;
                }

                // Every call after the finish lowers the cursor a further 10.
                if (this.finish == true)
                {
                    position.y -= 10;
                }
            }
        }

        /// <summary>
        /// Roadside rows: each side gets a count drawn between minCount and maxCount, the first
        /// item at space1 from centre and each further item space2 farther out.
        /// </summary>
        [Serializable]
        public struct DecorationSettings
        {
            public bool active;
            public int minCount;
            public int maxCount;
            public int space1;
            public int space2;
        }

        [Serializable]
        public struct PlateSettings
        {
            public bool active;
            public int minSize;
            public int maxSize;
            /// <summary>
            /// y and z set plate scale and the per-plate step, and x normalises coin positions.
            /// </summary>
            public Vector3 size;
            /// <summary>
            /// x bounds the cursor and moving plates sideways, and y/z are the gap added after each
            /// block.
            /// </summary>
            public Vector3 space;
        }

        [Serializable]
        public struct Settings
        {
            public PlateSettings plate;
            public DecorationSettings decoration;
        }
    }
}
