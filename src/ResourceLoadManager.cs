/*
 * Caches assets by name so repeated requests reuse the first loaded object. Meshes, textures and
 * audio come from the bundle loader, and their loader ids go into parallel maps under the same
 * key, so Clear can release each loader. Shaders are cached straight from Shader.Find. Materials
 * are only read from their map, which this class never adds to. Clear releases the loaders and
 * empties every map except the shader cache, so later requests load again.
 */
using System.Collections.Generic;
using Nova;
using Nova.Manager;
using UnityEngine;

/// <summary>
/// 资源加载管理 方便引用计数
/// </summary>
public class ResourceLoadManager : Singleton<ResourceLoadManager>
{
    /// <summary>
    /// Each loader-id map shares its keys with the matching asset map. The Get methods add to both
    /// together, and Clear releases ids from these maps, so the two must stay paired.
    /// </summary>
    public Map<string, int> MeshLoaderIdCacheMap = new Map<string, int>();
    public Map<string, GameObject> MeshCacheMap = new Map<string, GameObject>();
    public Map<string, KeyValuePair<Material, bool>> MaterialCacheMap = new Map<string, KeyValuePair<Material, bool>>();
    public Map<string, int> TextureLoaderIdCacheMap = new Map<string, int>();
    public Map<string, Texture> TextureCacheMap = new Map<string, Texture>();
    public Map<string, Shader> ShaderCacheMap = new Map<string, Shader>();
    public Map<string, AudioClip> AudioCacheMap = new Map<string, AudioClip>();
    public Map<string, int> AudioLoaderIdCacheMap = new Map<string, int>();
    public GameObject GetMesh(string meshName)
    {
        if (!MeshCacheMap.ContainsKey(meshName))
        {
            // Meshes and textures load from the Obj/ prefix; audio names are passed to the loader
            // unchanged.
            LoadData loadData = Singleton<BundleLoadManager>.Get().Load("Obj/" + meshName, true);
            var go = (GameObject)loadData.assets;
            // The loaded mesh object is kept inactive under the resource pool's parent object, and
            // the same instance is returned on every later request.
            Util.SetParent(go.transform, Singleton<LoaderPoolManager>.Get().GetPoolTypeParent(EntityType.Resource).transform);
            go.SetActive(false);
            MeshCacheMap.Add(meshName, go);
            MeshLoaderIdCacheMap.Add(meshName, loadData.loaderId);
            return go;
        }

        return MeshCacheMap[meshName];
    }
    public KeyValuePair<Material, bool> GetMaterial(string materialName)
    {
        if (!MaterialCacheMap.ContainsKey(materialName))
        {
            
            // A missing name is not cached: each call builds a new Material with the
            // Mobile/Diffuse shader and returns false in the pair.
            return new KeyValuePair<Material, bool>(new Material(Shader.Find("Mobile/Diffuse")),false);
        }
        return MaterialCacheMap[materialName];
    }
    public Texture GetTexture(string textureName)
    {
        if (!TextureCacheMap.ContainsKey(textureName))
        {
            LoadData loadData = Singleton<BundleLoadManager>.Get().Load("Obj/" + textureName, true);
            var t = (Texture)loadData.assets;
            TextureCacheMap.Add(textureName, t);
            TextureLoaderIdCacheMap.Add(textureName, loadData.loaderId);
            return t;
        }

        return TextureCacheMap[textureName];
    }

    public Shader GetShader(string shaderName)
    {
        if (!ShaderCacheMap.ContainsKey(shaderName))
        {
            // If Shader.Find finds no shader by that name, null is cached, and later calls return
            // null without searching again.
            ShaderCacheMap.Add(shaderName, Shader.Find(shaderName));
        }

        return ShaderCacheMap[shaderName];
    }
    public AudioClip GetAudioClip(string audioName)
    {
        if (!AudioCacheMap.ContainsKey(audioName))
        {
            LoadData loadData = Singleton<BundleLoadManager>.Get().Load(audioName, true);
            var t = (AudioClip)loadData.assets;
            AudioCacheMap.Add(audioName, t);
            AudioLoaderIdCacheMap.Add(audioName, loadData.loaderId);
            return t;
        }

        return AudioCacheMap[audioName];
    }
    /// <summary>
    /// Each loader id is released before its maps are emptied, because the ids can no longer be
    /// read once the maps are cleared.
    /// </summary>
    public void Clear()
    {
        foreach (KeyValuePair<string, int> keyValuePair in MeshLoaderIdCacheMap)
        {
            Singleton<BundleLoadManager>.Get().ReleaseLoader(keyValuePair.Value);
        }
        MeshLoaderIdCacheMap.Clear();
        MeshCacheMap.Clear();
        MaterialCacheMap.Clear();
        foreach (KeyValuePair<string, int> keyValuePair in TextureLoaderIdCacheMap)
        {
            Singleton<BundleLoadManager>.Get().ReleaseLoader(keyValuePair.Value);
        }
        TextureLoaderIdCacheMap.Clear();
        TextureCacheMap.Clear();
        foreach (KeyValuePair<string, int> keyValuePair in AudioLoaderIdCacheMap)
        {
            Singleton<BundleLoadManager>.Get().ReleaseLoader(keyValuePair.Value);
        }
        AudioCacheMap.Clear();
        AudioLoaderIdCacheMap.Clear();
    }
}
