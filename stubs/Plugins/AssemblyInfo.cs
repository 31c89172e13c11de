// Stand-ins for third-party Unity assets (placeholder).
