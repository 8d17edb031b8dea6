/*
 * A button that shows one application record taken from the applications controller, with its name
 * as text and a sprite loaded from Resources using the bundle string as the path. When clicked, it
 * hands the stored id and bundle to AdsManager.
 */
using Velsavel.Entities;
using ConApplications.Structure;
using UnityEngine;

namespace Velsavel.Application.Misc
{
    public class DisplayApplication : Button
    {
        [Header("DisplayApplication references")]
        public Controller controller;
        public Node icon;
        public Text text;

        protected string id;
        protected string name;
        protected string bundle;

        protected override void OnCreate()
        {
            base.OnCreate();

            // Values are copied once at creation, so the click uses whatever record was fetched
            // then.
            ConApplications.Structure.Application data = controller.controllers.applications.GetApplication();

            this.id = data.id;
            this.name = data.name;
            this.bundle = data.bundle;

            this.text.SetData(new string[] { this.name });
            this.icon.ChangeSprite(Resources.Load(this.bundle, typeof(Sprite)) as Sprite);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            AdsManager.Instance.OpenApplication(id, bundle);
        }
    }
}
