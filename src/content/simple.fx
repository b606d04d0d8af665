// Lights the diffuse texture from lightPos, with the normal taken from the normal map.
cbuffer Transforms
{
    float4x4 worldViewProj;
    float4x4 world;
    float4x4 worldInvTranspose;
    float3 lightPos;
};

Texture2D diffuseTexture;
Texture2D normalTexture;
SamplerState diffuseSampler;

struct VSInput
{
    float3 position : POSITION;
    float3 normal : NORMAL;
    float2 texCoord : TEXCOORD0;
};

struct PSInput
{
    float4 position : SV_POSITION;
    float3 worldPosition : TEXCOORD0;
    float3 normal : TEXCOORD1;
    float2 texCoord : TEXCOORD2;
};

PSInput VS(VSInput input)
{
    PSInput output;
    output.position = mul(float4(input.position, 1), worldViewProj);
    output.worldPosition = mul(float4(input.position, 1), world).xyz;
    output.normal = mul(float4(input.normal, 0), worldInvTranspose).xyz;
    output.texCoord = input.texCoord;
    return output;
}

float4 PS(PSInput input) : SV_TARGET
{
    // The normal map's normal, turned from the surface's own frame into world space.
    float3 n = normalize(input.normal);
    float3 t = normalize(cross(n, abs(n.y) < 0.99 ? float3(0, 1, 0) : float3(1, 0, 0)));
    float3 mapNormal = normalTexture.Sample(diffuseSampler, input.texCoord).xyz * 2 - 1;
    n = normalize(mapNormal.x * t + mapNormal.y * cross(n, t) + mapNormal.z * n);

    float3 toLight = normalize(lightPos - input.worldPosition);
    float4 color = diffuseTexture.Sample(diffuseSampler, input.texCoord);
    color.rgb *= 0.2 + 0.8 * saturate(dot(n, toLight));
    return color;
}

technique Simple
{
    pass Pass0
    {
        Profile = 10.1;
        VertexShader = VS;
        PixelShader = PS;
    }
}
