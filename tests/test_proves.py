import pathlib, subprocess
import pytest

ROOT = pathlib.Path(__file__).resolve().parents[1]
PROGRAM = ROOT / "src/PICtoPC/proves/bin/Debug/net10.0/proves"


def test_frames_are_decoded_printed_and_appended(tmp_path):
    data = tmp_path / "d:\\USUARI\\dades.txt"
    data.write_text("earlier\n")
    out = subprocess.run(["python3", ROOT / "stubs/pic.py", PROGRAM], cwd=tmp_path, timeout=60,
                         input="4000 -2000 4000 1000 2000 235\n0 0 0 1100 1900 190\n",
                         capture_output=True, text=True).stdout.splitlines()
    assert [line.split(": ")[0] for line in out] == ["Valors finals"] * 2
    values = [line.split(": ")[1] for line in out]
    expected = [[9.7311256, -4.7967653, 9.0388657, 0, 0, 23.5],
                [0.0591558, 0.0295186, -0.5368657, 35.4138049, -35.4138049, 19]]
    for line, want in zip(values, expected):
        assert [float(v) for v in line.split(", ")] == pytest.approx(want, abs=1e-6)
    assert data.read_text().splitlines() == ["earlier"] + values
