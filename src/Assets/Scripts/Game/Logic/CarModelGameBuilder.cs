/*
 * Builds car GameObjects from OneCar data. BuildCar hands resource loading to CarResourceManager,
 * which continues in CompleteLoading. CompleteLoading takes a pooled body or instantiates and
 * prepares a new one, then fills every slot template with part models and places wheels. It
 * applies the default colour and texture, then saved customizations, and finally adds and
 * initialises a CarClicker before returning the model to the caller. GameController.CarPool is
 * optional throughout: when it is null, parts and bodies are instantiated and destroyed directly.
 * Shaders found by name are cached in CarShaders and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs.Craft;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.Logic
{
    public class CarModelGameBuilder
    {
        #region Constants

        /// <summary>
        /// Materials on this shader mark the renderer that receives colour and texture changes.
        /// </summary>
        private const string ColorShaderName = "SyviVel/ColorMultiplySader";
        private const string SpecularShaderName = "SyviVel/CarSpecular";
        /// <summary>
        /// Bundle holding every wheel model and the fallback textures.
        /// </summary>
        private const string UniversalBundle = "universal";

        /// <summary>
        /// Name fragments searched for in the body's child transforms; each one is built in this
        /// order during CompleteLoading.
        /// </summary>
        private static readonly string[] ElementTemplates = {"head", "wheel", "bumper", "hood", "spoiler", "wing"};

        #endregion

        #region Fields

        private readonly CarResourceManager resourceManager;

        /// <summary>
        /// Shader cache keyed by name; entries are added only for shaders that Shader.Find actually
        /// found.
        /// </summary>
        public Dictionary<string, Shader> CarShaders { get; private set; }

        #endregion

        /// <summary>
        /// Pre-caches the two car shaders; a shader that can't be found is simply not cached and is
        /// looked up again later.
        /// </summary>
        public CarModelGameBuilder()
        {
            resourceManager = new CarResourceManager();
            CarShaders = new Dictionary<string, Shader>();
            AddShader(ColorShaderName);
            AddShader(SpecularShaderName);
        }

        #region Public methods

        public string GetDetailsBundleName(int tier)
        {
            // Tiers 1 to 3 map to "detailtier1".."detailtier3". Any other tier, such as 0, logs an
            // error and uses the tier 1 bundle.
            if (tier >= 1 && tier <= 3)
            {
                return "detailtier" + tier;
            }

            Debug.LogErrorFormat("Cannot load tier {0}", tier);
            return "detailtier1";
        }

        public void PreloadCarResource(OneCar car)
        {
            if (car == null)
            {
                return;
            }
            // Starts loading the car's bundles ahead of time, with no completion callback.
            resourceManager.PreloadBundles(car, null);
        }

        public void BuildCar(OneCar car, List<CanCustomizeElement> elements, int slotId, Action<GameObject, int> onBuilt)
        {
            var loader = new DelayLoader
            {
                data = car,
                customizeElements = elements,
                callback = onBuilt,
                slotId = slotId
            };

            // CompleteLoading is the continuation; onBuilt receives the model and slotId only if a
            // body could be created.
            resourceManager.ProcessCarResource(loader, CompleteLoading);
        }

        public void RemoveModel(GameObject model)
        {
            if (model == null)
            {
                return;
            }

            CarPool pool = GameController.CarPool;
            // Every attached part, inactive ones included, is returned to the pool or destroyed
            // before the body itself is handled.
            foreach (CarPoolElement element in model.GetComponentsInChildren<CarPoolElement>(true))
            {
                if (pool != null)
                {
                    pool.DisablePoolElement(element);
                }
                else
                {
                    Object.Destroy(element.gameObject);
                }
            }

            CarComponent component = model.GetComponent<CarComponent>();
            // The body goes back to the pool only when there is both a pool and a CarComponent;
            // otherwise it is destroyed.
            if (pool != null && component != null)
            {
                pool.DestroyCar(component);
            }
            else
            {
                Object.Destroy(model);
            }
        }

        public void AddCustomizeElement(CustomizeElement element, int tier, string bodyName, GameObject model, OneCar car)
        {
            if (element == null || model == null)
            {
                return;
            }

            // An element whose cast to the expected subtype fails is ignored. MeshTexture shares
            // Color's value, so it takes the Color branch.
            switch (element.type)
            {
                case CustomizeType.Color:
                    var color = element as CustomColor;
                    if (color != null)
                    {
                        ApplyColor(model, color.Color);
                    }
                    break;

                case CustomizeType.UniqueTexture:
                    var texture = element as UniqueTexture;
                    if (texture != null)
                    {
                        ApplyTexture(model, bodyName, texture.textureName);
                    }
                    break;

                case CustomizeType.BodyDetail:
                    var bodyElement = element as BodyElement;
                    if (bodyElement != null)
                    {
                        // The enum name is the slot template, for example BodyElementType.spoiler
                        // gives "spoiler". The old part is removed before the new one is built
                        // from the tier's detail bundle.
                        string template = bodyElement.elementType.ToString();
                        RemoveElements(model, template);
                        BuildElement(template, bodyElement.modelname, GetElementBundle(template, tier), model, car);
                    }
                    break;
            }
        }

        public void ResetCustomDetailElements(CustomizeElement element, GameObject model, OneCar car)
        {
            var bodyElement = element as BodyElement;
            if (bodyElement == null || model == null)
            {
                return;
            }

            string template = bodyElement.elementType.ToString();
            RemoveElements(model, template);
            // Rebuilds the slot from the car's default model for that template; when none is set,
            // BuildElement adds nothing and the slot stays empty.
            BuildElement(template, GetDefaultModel(car.models, template), GetElementBundle(template, car.tier), model, car);
        }

        public void ResetColorElement(OneCar car, GameObject model)
        {
            if (model == null)
            {
                return;
            }
            ApplyColor(model, GetDefaultColor(car));
        }

        public void ResetUniqueElement(OneCar car, GameObject model)
        {
            CarComponent component = model != null ? model.GetComponent<CarComponent>() : null;
            if (component == null)
            {
                return;
            }

            // Restores the component's material first so that the default texture lands on a clean
            // material.
            component.ResetMaterial();
            ApplyDefaultTexture(car, model, component);
        }

        #endregion

        #region Building

        private void CompleteLoading(DelayLoader loader)
        {
            OneCar car = loader.data;
            // Cars without models fall back to a tier 1 body and wheel; the other slots then get
            // no default part.
            CraftModels models = car.models ?? new CraftModels {body = "t1carbody1", wheel = "t1wheel1"};

            GameObject model = CreateBody(models.body, car);
            // With no body the build stops silently as far as the caller is concerned: the error
            // is logged and the callback is not called.
            if (model == null)
            {
                Debug.LogErrorFormat("Cannot build car {0}: body {1} not found", car.ID, models.body);
                return;
            }

            foreach (string template in ElementTemplates)
            {
                // Wheels come from the universal bundle and every other part from the car tier's
                // detail bundle.
                BuildElement(template, GetDefaultModel(models, template), GetElementBundle(template, car.tier), model, car);
            }

            // Defaults are applied before the saved customizations so that the player's choices
            // overwrite them.
            ApplyColor(model, GetDefaultColor(car));
            CarComponent component = model.GetComponent<CarComponent>();
            if (component != null)
            {
                ApplyDefaultTexture(car, model, component);
            }

            if (loader.customizeElements != null)
            {
                var config = GameController.ConfigManager.CustomizeCarConfig;
                foreach (CanCustomizeElement applied in loader.customizeElements)
                {
                    // An id and type the config can't resolve come back as null, which
                    // AddCustomizeElement ignores.
                    AddCustomizeElement(config.GetElement(applied.id, applied.type), car.tier, models.body, model, car);
                }
            }

            // Pooled bodies may already carry a CarClicker, so it is reused; Init runs on every
            // build.
            CarClicker clicker = model.GetComponent<CarClicker>();
            if (clicker == null)
            {
                clicker = model.AddComponent<CarClicker>();
            }
            clicker.Init();

            loader.callback.SafeInvoke(model, loader.slotId);
        }

        private GameObject CreateBody(string body, OneCar car)
        {
            CarPool pool = GameController.CarPool;
            // A pooled body is returned as it was stored; the wheel offset shift and the shader
            // swap below run only once, when an instance is first created.
            CarComponent pooled = pool != null ? pool.GetEmptyComponent(body) : null;
            if (pooled != null)
            {
                pooled.gameObject.SetActive(true);
                return pooled.gameObject;
            }

            // Each body lives in a bundle whose name equals the asset name.
            GameObject prefab = GameController.ResourceManager.GetSyncResources<GameObject>(body, body);
            if (prefab == null)
            {
                return null;
            }

            GameObject model = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            // Raises every direct child except wheels and shadows by wheelOffsetY. Names are
            // matched case-sensitively, so with an offset of 0.2 a child named "frame" moves up
            // 0.2 while "wheelFL" stays.
            foreach (Transform child in model.transform)
            {
                if (!child.gameObject.name.Contains("wheel") && !child.gameObject.name.Contains("Shadow"))
                {
                    child.position += new Vector3(0, car.wheelOffsetY, 0);
                }
            }

            CarComponent component = model.AddComponent<CarComponent>();
            // The body bundle is recorded because ApplyDefaultTexture later looks for textures in
            // it.
            component.bundle = body;

            Renderer colorRenderer = null;
            Material colorMaterial = null;
            // Each shared material gets the shader found by its own name. Since these are shared
            // materials, the change holds for every renderer that uses them.
            foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>())
            {
                foreach (Material material in renderer.sharedMaterials)
                {
                    if (material == null || material.shader == null)
                    {
                        continue;
                    }

                    Shader shader = AddShader(material.shader.name);
                    if (shader == null)
                    {
                        Debug.LogWarning("unable to refresh shader: " + material.shader.name + " in material " + material.name);
                        continue;
                    }

                    material.shader = shader;
                    // The first material on the colour shader picks the renderer and material that
                    // take colour and texture changes.
                    if (colorMaterial == null && material.shader.name == ColorShaderName)
                    {
                        colorRenderer = renderer;
                        colorMaterial = material;
                    }
                }
            }

            // Without such a material, the first renderer found and its shared material are used
            // instead.
            if (colorRenderer == null)
            {
                colorRenderer = model.GetComponentInChildren<Renderer>();
                colorMaterial = colorRenderer != null ? colorRenderer.sharedMaterial : null;
            }

            if (colorRenderer != null)
            {
                component.SetRenderer(colorRenderer);
            }
            // The default material is set only when it has a main texture; ApplyColor,
            // ApplyTexture and ApplyDefaultTexture do nothing while DefaultMaterial is null.
            if (colorMaterial != null && colorMaterial.mainTexture != null)
            {
                component.SetDefaultMaterial(colorMaterial);
            }

            // Only newly instantiated bodies are registered with the pool.
            if (pool != null)
            {
                pool.AddCarElement(component);
            }

            return model;
        }

        private void BuildElement(string template, string modelName, string bundle, GameObject parent, OneCar car)
        {
            // An empty model name or the literal "None" means the slot stays empty.
            if (string.IsNullOrEmpty(modelName) || modelName == "None")
            {
                return;
            }

            // Slots are every active transform under parent, parent included, whose name contains
            // the template. Attached parts and anything inside them are excluded, so a part's own
            // child whose name matches a template is never taken for a slot. Matching is by
            // substring, so "wing" also matches "wingLeft".
            List<Transform> templates = parent.GetComponentsInChildren<Transform>()
                .Where(go => go.name.Contains(template) && go.GetComponent<CarPoolElement>() == null && go.GetComponentInParent<CarPoolElement>() == null)
                .ToList();

            CarPool pool = GameController.CarPool;
            for (int i = 0; i < templates.Count; i++)
            {
                // One part is placed per slot, taken from the pool when it has a matching
                // template, model and bundle, and instantiated otherwise.
                GameObject go = pool != null ? pool.PoolBodyElement(template, modelName, bundle) : null;
                if (go == null)
                {
                    GameObject resource = GameController.ResourceManager.GetSyncResources<GameObject>(bundle, modelName);
                    if (resource == null)
                    {
                        Debug.LogErrorFormat("Cannot find model {0} in bundle {1}", modelName, bundle);
                        // Returns on the first missing resource; the remaining slots are left
                        // empty.
                        return;
                    }

                    go = Object.Instantiate(resource, Vector3.zero, Quaternion.identity);
                    // New parts are tagged with template, model and bundle so the pool and
                    // RemoveElements can recognise them later.
                    CarPoolElement element = go.AddComponent<CarPoolElement>();
                    element.SetData(template, modelName, bundle);
                    if (pool != null)
                    {
                        pool.AddToPoolBodyElement(element);
                    }
                }

                // The local pose is reset before PlaceElement because it flips and scales relative
                // to the current localScale. Without the reset, a reused pooled part would
                // compound its earlier mirroring and wheel scale.
                go.SetActive(true);
                go.transform.SetParent(templates[i], false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                PlaceElement(template, templates[i].name, go, car);
            }
        }

        private static void PlaceElement(string template, string templateName, GameObject go, OneCar car)
        {
            // Stays -1 unless the slot is mirrored on X, and then signs the wheel angle and
            // sideways offset.
            int mirrorSign = -1;
            int mirrorIndex = templateName.IndexOf("Mirror", StringComparison.Ordinal);
            if (mirrorIndex >= 0)
            {
                string mirror = templateName.Substring(mirrorIndex + "Mirror".Length);
                Vector3 mirrorScale = go.transform.localScale;
                // Every X, Y or Z after "Mirror" in the slot name flips that local axis.
                // "wheelMirrorXZ" gives scale (-1, 1, -1) and a mirrorSign of 1.
                foreach (char axis in mirror)
                {
                    if (axis == 'X')
                    {
                        mirrorScale.x *= -1;
                        mirrorSign = 1;
                    }
                    if (axis == 'Y')
                    {
                        mirrorScale.y *= -1;
                    }
                    if (axis == 'Z')
                    {
                        mirrorScale.z *= -1;
                    }
                }
                go.transform.localScale = mirrorScale;
            }

            // Only wheels with car data go on to scaling, rotation and offset.
            if (template != "wheel" || car == null)
            {
                return;
            }

            Renderer renderer = go.GetComponent<Renderer>();
            // The height is measured before and after scaling so the size change can be
            // compensated.
            float originalSize = renderer != null ? renderer.bounds.size.y : 0f;

            go.transform.localScale *= car.wheelScale;
            // Spins the wheel about its local forward axis; mirrored and unmirrored sides turn in
            // opposite directions.
            go.transform.Rotate(Vector3.forward, car.wheelAngle * mirrorSign);

            float newSize = renderer != null ? renderer.bounds.size.y : 0f;
            // Moves the wheel sideways by wheelOffsetX, with its sign set by the mirror, and up by
            // half the height gained. A height of 0.6 scaled by 1.5 becomes 0.9, so the wheel
            // rises by 0.15.
            go.transform.position += new Vector3(car.wheelOffsetX * mirrorSign, (newSize - originalSize) / 2);
        }

        private void RemoveElements(GameObject model, string template)
        {
            CarPool pool = GameController.CarPool;
            foreach (CarPoolElement element in model.GetComponentsInChildren<CarPoolElement>(true))
            {
                Transform holder = element.transform.parent;
                // Only parts whose direct parent slot name contains the template are removed;
                // inactive parts are included.
                if (holder == null || !holder.name.Contains(template))
                {
                    continue;
                }

                if (pool != null)
                {
                    pool.DisablePoolElement(element);
                }
                else
                {
                    Object.Destroy(element.gameObject);
                }
            }
        }

        #endregion

        #region Paint

        private void ApplyColor(GameObject model, Color color)
        {
            CarComponent component = model.GetComponent<CarComponent>();
            // Needs a CarComponent with a default material; otherwise the colour is not applied.
            if (component != null && component.DefaultMaterial != null)
            {
                component.ApplyNewColor(color);
            }
        }

        private void ApplyTexture(GameObject model, string bodyBundle, string textureName)
        {
            CarComponent component = model.GetComponent<CarComponent>();
            // A missing component, a missing default material or an empty texture name leaves the
            // model unchanged.
            if (component == null || component.DefaultMaterial == null || string.IsNullOrEmpty(textureName))
            {
                return;
            }

            // The texture is looked up in the body's own bundle first and then in the universal
            // bundle.
            Texture texture = GameController.ResourceManager.GetSyncResources<Texture>(bodyBundle, textureName);
            if (texture == null)
            {
                texture = GameController.ResourceManager.GetSyncResources<Texture>(UniversalBundle, textureName);
            }
            if (texture == null)
            {
                Debug.LogErrorFormat("Cannot find texture {0}", textureName);
                return;
            }

            component.SetTexture(texture);
        }

        private void ApplyDefaultTexture(OneCar car, GameObject model, CarComponent component)
        {
            if (component.DefaultMaterial == null)
            {
                return;
            }

            // A configured default texture wins. Otherwise the component's own DefaulTexture is
            // reapplied when it has one, and if neither exists nothing changes.
            if (car.useDefaultTexture && !string.IsNullOrEmpty(car.defaultTextureName))
            {
                ApplyTexture(model, component.bundle, car.defaultTextureName);
            }
            else if (component.DefaulTexture != null)
            {
                component.SetTexture(component.DefaulTexture);
            }
        }

        private static Color GetDefaultColor(OneCar car)
        {
            // Cars without a default colour get white.
            return car.defaultColor != null ? car.defaultColor.Color : Color.white;
        }

        #endregion

        #region Helpers

        private string GetElementBundle(string template, int tier)
        {
            return template == "wheel" ? UniversalBundle : GetDetailsBundleName(tier);
        }

        private static string GetDefaultModel(CraftModels models, string template)
        {
            if (models == null)
            {
                // Without models only the wheel slot gets a default part.
                return template == "wheel" ? "t1wheel1" : null;
            }

            switch (template)
            {
                case "head":
                    return models.head;
                case "wheel":
                    return models.wheel;
                case "bumper":
                    return models.bumper;
                case "hood":
                    return models.hood;
                case "spoiler":
                    return models.spoiler;
                case "wing":
                    return models.wing;
                default:
                    return null;
            }
        }

        private Shader AddShader(string shaderName)
        {
            Shader shader;
            // A cached null is treated as a miss, so the lookup is tried again.
            if (CarShaders.TryGetValue(shaderName, out shader) && shader != null)
            {
                return shader;
            }

            shader = Shader.Find(shaderName);
            // Only found shaders are cached; null is returned otherwise, and CreateBody then
            // leaves that material's shader as it is.
            if (shader != null)
            {
                CarShaders[shaderName] = shader;
            }
            return shader;
        }

        #endregion
    }
}
