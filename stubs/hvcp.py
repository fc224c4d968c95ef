# Stand-in for the HVC-P helper script and the camera on its serial port, which cannot be
# had here. The port names a JSON file that stands for what the camera sees: lists "body",
# "hand" and "face" of detections. Prints one line, "Detection execution: " and the Python
# dict of body, hand and face, with what the option letters ask for.
import argparse
import json
import sys

BAUD_RATES = ("9600", "38400", "115200", "230400", "460800", "921600")
COORDINATES = ("coord_x", "coord_y", "detect_size", "reliability")
FACE_OBJECTS = {
    "o": "face_orientation",
    "a": "age_estimation",
    "s": "gender_estimation",
    "g": "gaze_estimation",
    "e": "eyes_estimation",
    "x": "facial_expression",
    "r": "face_recognition",
}

parser = argparse.ArgumentParser(description="HVC-P detection")
parser.add_argument("-c", dest="port", required=True)
parser.add_argument("-b", dest="baud", required=True)
parser.add_argument("-o", dest="options", default="")
args = parser.parse_args()

if args.baud not in BAUD_RATES:
    sys.exit("HVC-P: the camera does not answer at baud rate %r" % args.baud)
try:
    with open(args.port) as port:
        view = json.load(port)
except (OSError, ValueError) as error:
    sys.exit("HVC-P: cannot read port %s: %s" % (args.port, error))


def report(kind, asked, letter, objects=()):
    """The count of one kind of detection, and the first one's coordinates and objects."""
    seen = view.get(kind, []) if asked else []
    result = {"num_detections": len(seen)}
    if seen:
        first = seen[0]
        if letter in args.options:
            result.update((key, first[key]) for key in COORDINATES)
        result.update((name, first[name]) for name in objects)
    return result


face_letters = [letter for letter in "f" + "".join(FACE_OBJECTS) if letter in args.options]
print("Detection execution:", {
    "body": report("body", "b" in args.options, "b"),
    "hand": report("hand", "h" in args.options, "h"),
    "face": report("face", bool(face_letters), "f",
                   [name for letter, name in FACE_OBJECTS.items() if letter in args.options]),
})
